/*
 * Wraps one camera with an enable flag and forwards pose reads and notifications to it. These
 * calls do nothing while no camera is set, and the scene hooks and Execute are empty for
 * subclasses to fill.
 */
using UnityEngine;

public class CCameraDirector
{
    [System.FlagsAttribute]
    public enum FLAG_TYPE
    {
        kENABLE = 1,
        kMASK_RESET_DONT_CLEAR = kENABLE,    
    }

    protected FLAG_TYPE _flag;
    protected CCamera   _camera;

    public  CCameraDirector() { }

    public  void    SetEnable( bool enable )
    { 
        if (enable){
            _flag |= FLAG_TYPE.kENABLE;
        }
        else{
            _flag &= ~FLAG_TYPE.kENABLE;
        }
    }

    public  bool    IsEnable()
    {
        return ((_flag & FLAG_TYPE.kENABLE) != 0);
    }

    public CCamera GetCamera(){
        return _camera;
    }

    public virtual void Reset(){
        _camera = null;
        // Masking with kENABLE keeps only the enable bit. A reset therefore drops the camera and
        // any other flags but leaves the enabled state as it was.
        _flag &= FLAG_TYPE.kENABLE;
    }

    public virtual void Term(){
    }

    public virtual void Execute( float timeSec ){}

    public virtual void GetCameraPOV(ref CameraPOV pov){
        if (_camera != null) pov = _camera.GetPOV();
    }

    // このシーンがセットされた
    public virtual void OnSetScene(CCameraDirector preCameraDirector){}

    // このシーンがセットされる直前
    public virtual void OnPreSetScene(CCameraDirector nextCameraDirector){}

    public void Notify(CameraManager.NotifyLabel value){
        if ( _camera != null ) _camera.Notify(value);
    }
}
