using UnityEngine;

/// <summary>ゴーストのアニメーションデータ</summary>
public class GhostModelAnimationData : MonoBehaviour
{
}
