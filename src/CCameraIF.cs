/*
 * Abstract contract that every camera implements: pose getters, activation against a cached POV
 * and the previous label, a per-frame PreExecute/Execute pair that returns a state, cloning, and
 * notification.
 */
using UnityEngine;

public abstract class CCameraIF
{
    public enum CAM_STATE
    {
        kRUNNING,
        kEND,
        kQUIT,
    }

    public abstract Vector3 GetOriginPoint();
    public abstract Vector3 GetLookatPoint();
    public abstract Vector3 GetLocalPosition();
    public abstract Vector3 GetLocalRotation();
    public abstract float GetViewPers();
    public abstract bool IsApplySlantParam();
    public abstract bool IsAnotherLookRotation();
    public abstract bool Activate( CameraPOV cache, BellaZa.CAMERA_LABEL prev );
    public abstract void Deactivate(CameraPOV cache);
    public abstract void PreExecute();
    public abstract CAM_STATE Execute(float timeSec);
    public abstract CCameraIF Clone(); // 無理に実装しなくてもよい
    public abstract void Notify(CameraManager.NotifyLabel value);

    /// <summary>
    /// Snapshots the current getter values into a new CameraPOV. Because it is a value type, later
    /// changes to the camera do not alter the returned struct.
    /// </summary>
    public CameraPOV GetPOV()
    {
        return new CameraPOV
        {
            worldPos = GetOriginPoint(),
            lookAtPos = GetLookatPoint(),
            localPosition = GetLocalPosition(),
            localRotation = GetLocalRotation(),
            viewPers = GetViewPers()
        };
    }
}
