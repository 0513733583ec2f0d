/*
 * Holds a camera's pose as plain fields (origin, look-at point, local position and rotation, view
 * value) and gives do-nothing defaults for the abstract camera contract, so subclasses override
 * only what they need. Notify adds labels to a list that PreExecute empties, so each execute step
 * sees only the labels posted since the last PreExecute. Setters write the fields directly, and
 * SetCameraPOV copies a whole CameraPOV in one call.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCamera : CCameraIF
{

    protected Vector3 _localPos;
    protected Vector3 _localRot;
    protected Vector3 _originPoint;
    protected Vector3 _lookatPoint;
    protected float _viewPers;
    protected string _name;

    /// <summary>
    /// Labels received through Notify. Duplicates are kept, so a label posted twice appears twice.
    /// </summary>
    protected List<CameraManager.NotifyLabel> _notifyValue;

    public CCamera()
    {
        _notifyValue = new List<CameraManager.NotifyLabel>();
    }

    public string Name { get { return _name; } set { _name = value; } }

    public override Vector3 GetOriginPoint()
    {
        return _originPoint;
    }

    public override Vector3 GetLookatPoint()
    {
        return _lookatPoint;
    }

    public override Vector3 GetLocalPosition()
    {
        return _localPos;
    }

    public override Vector3 GetLocalRotation()
    {
        return _localRot;
    }

    public override float GetViewPers()
    {
        return _viewPers;
    }

    public override bool IsApplySlantParam()
    {
        return false;
    }

    public override bool IsAnotherLookRotation()
    {
        return false;
    }

    public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev)
    {
        return false;
    }

    public override void Deactivate(CameraPOV cache)
    {
        return;
    }

    public override void PreExecute()
    {
        _notifyValue.Clear();
    }

    /// <summary>
    /// The base behaviour reports kQUIT at once, so a camera that does not override this ends on
    /// its first step.
    /// </summary>
    public override CAM_STATE Execute(float timeSec)
    {
        return CAM_STATE.kQUIT;
    }

    public override CCameraIF Clone()
    {
        return null;
    }

    public override void Notify(CameraManager.NotifyLabel value)
    {
        _notifyValue.Add(value);
    }

    public void SetOriginPoint(Vector3 origin)
    {
        _originPoint = origin;
    }

    public void SetLookatPoint(Vector3 lookat)
    {
        _lookatPoint = lookat;
    }

    public void SetLocalPosition(Vector3 pos)
    {
        _localPos = pos;
    }

    public void SetLocalRotation(Vector3 rot)
    {
        _localRot = rot;
    }

    public void SetViewPers(float viewPers)
    {
        _viewPers = viewPers;
    }

    /// <summary>
    /// The local position is an offset from the origin point: origin (10,0,0) with local (0,2,-5)
    /// gives (10,2,-5).
    /// </summary>
    public Vector3 GetWorldPosition()
    {
        return _localPos + _originPoint;
    }

    /// <summary>
    /// Rotates forward (0,0,1) by the Euler angles in degrees, so a rotation of (0,90,0) yields
    /// roughly (1,0,0).
    /// </summary>
    public Vector3 GetWorldDirection()
    {
        return Quaternion.Euler(_localRot) * Vector3.forward;
    }

    /// <summary>
    /// Writes the same field as SetLocalPosition.
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
        _localPos = pos;
    }

    public void SetRotation(Vector3 rot)
    {
        _localRot = rot;
    }

    public void SetPositionRotation(Vector3 pos, Vector3 rot)
    {
        _localPos = pos;
        _localRot = rot;
    }

    public void SetCameraPOV(CameraPOV pov)
    {
        SetOriginPoint(pov.worldPos);
        SetLookatPoint(pov.lookAtPos);
        SetLocalPosition(pov.localPosition);
        SetLocalRotation(pov.localRotation);
        SetViewPers(pov.viewPers);
    }


    public virtual void Init()
    {
        return;
    }

    public virtual void Term()
    {
        return;
    }
}
