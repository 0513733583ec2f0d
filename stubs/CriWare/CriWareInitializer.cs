// Stand-in for CriWare's CriWareInitializer (the CriWare libraries can't be had here): there is nothing to set up.
using UnityEngine;

public class CriWareInitializer : MonoBehaviour
{
    public void Initialize()
    {
    }
}
