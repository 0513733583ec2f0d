/*
 * Plain value type carrying a camera pose. Reset zeroes every field, including the view value.
 */
using UnityEngine;

// Camera用のデータ
public struct CameraPOV
{
    public Vector3 worldPos;
    public Vector3 lookAtPos;
    public Vector3 localPosition;
    public Vector3 localRotation;
    public float viewPers;

    public void Reset() { worldPos = Vector3.zero; lookAtPos = Vector3.zero; localPosition = Vector3.zero; localRotation = Vector3.zero; viewPers = 0.0f; }
}
