/*
 * Wraps a CameraPOV struct with read helpers that derive the world position and facing direction
 * from its local and origin values.
 */
using UnityEngine;

// Camera用のデータ
public class CCameraPOV
{
    private CameraPOV   _pov;

    /// <summary>
    /// This is public and writable, so changing it affects every later Reset.
    /// </summary>
    public static float DEFAULT_VIEWPERS = 20.0f;

    public CameraPOV RawPOV{
        get{ return _pov; }
        set{ _pov = value; }
    }

    public Vector3  GetWorldPosition()
    {
        return _pov.localPosition + _pov.worldPos;
    }

    public Vector3  GetWorldDirection()
    {
        return Quaternion.Euler(_pov.localRotation) * Vector3.forward;
    }

    public Vector3  GetWorldRotationAngle()
    {
        return _pov.localRotation;
    }

    public float GetViewPers()
    {
        return _pov.viewPers;
    }

    public Vector3 GetOriginPoint()
    {
        return _pov.worldPos;
    }

    public Vector3 GetCameraOriginPoint()
    {
        return GetWorldPosition();
    }

    public void Reset()
    {
        // Zeroes all fields first, then replaces the zero view value with the default.
        _pov.Reset();
        _pov.viewPers   = DEFAULT_VIEWPERS;
    }
}
