/*
 * Holds inspector-assigned asset arrays (prefabs, scene objects, sprites, materials) and seven
 * button strings; it has no behaviour, so other code reads these fields directly.
 */
using UnityEngine;

namespace UI
{
    public class ModeDefBase : MonoBehaviour
    {

        public GameObject[] PrefabList;
        public GameObject[] GameObjectList;
        public Sprite[] ImageList;
        public Material[] MaterialList;

        public string TopUpButton;
        public string TopDownButton;
        public string LeftButton;
        public string LeftCenterButton;
        public string CenterButton;
        public string RightCenterButton;
        public string RightButton;
    }

}
