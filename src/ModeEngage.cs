/*
 * Resets the Property singleton, turns on controller checking, ends itself one frame after
 * starting, and on termination creates a ModeEntrance mode.
 */
using UnityEngine;
using System.Collections;

public class ModeEngage : UI.ModeDLBase
{
    /// <summary>シーン開始時の演出処理を記述する.</summary>
    protected override IEnumerator _BeginScene()
    {
        Singleton<Property>.Instance.Init();
        Framework frame = SingletonMonoBehaviour<Framework>.Instance;
        frame.SetEnableControllerCheck(true);

        yield return null;

        this.End();	//即座に終了
    }

    protected override IEnumerator _Terminate()
    {
        yield return null;
        SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEntrance>();
    }
}
