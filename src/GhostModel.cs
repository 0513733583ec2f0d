/*
 * Wraps one ghost model object that has separate 2D and 3D variants, each holding Normal, Ijike,
 * Angry and Medama parts, and controls which part is shown and animated. Instantiate stores the
 * object, its GhostModelData and the update period. SetMode then picks the 2D or 3D variant and
 * calls SetState, which hides every part of that variant, shows the chosen one, records its effect
 * pivot and starts its animator. Update advances that animator only on every (duration + 1)th
 * tick. The Set*Action methods forward to the current animator unless there is none or the mode is
 * ModeHide. Destroy either deletes or only deactivates the object, depending on the flag passed to
 * Instantiate.
 */
using System;
using PCE2;
using UnityEngine;
using CharaMode = PCE2.CharacterModel.CharaMode;
using ModelState = PCE2.GhostModel.ModelState;
using ObjectData = PCE2.GhostModel.ObjectData;
using ModelData  = PCE2.GhostModel.ModelData;
using AnimState  = PCE2.Ghost.Animation.GhostActionList;
using CommonState= PCE2.Ghost.Animation.GhostCommonActionList;
using GeneralState=PCE2.Model.Animation.GeneralActionList;
using MoveMapState=PCE2.Model.Animation.MoveMapActionList;

/// <summary>ゴーストのモデル</summary>
public class GhostModel : CharacterModelBase
{
    public GhostModel()
    {
        // State starts as None; the first SetMode call turns it into Normal before applying it.
        State = ModelState.None;
    }


    /// <summary>
    /// Transform of the Effect object on the part most recently shown by SetState, or null when
    /// that part has none; GetEffectPivot returns it and SetModelDir rotates it.
    /// </summary>
    private Transform m_NowEffectPivot;
    public  ModelData NowModel { get; private set; }

    private GhostModelData m_Data;
    private GhostModelAnimation m_NowAnimator;
    private CharacterObject m_User;
    public ModelState State { get; private set; }

    private bool m_IsVisible = true;
    public bool IsVisible
    {
        get { return this.m_IsVisible; }
    }

    /// <summary>
    /// Stays true after a 2D/3D or visibility switch until SetState has reapplied the state, so
    /// SetState runs even when the requested state equals the current one.
    /// </summary>
    private bool m_IsChangeMode = true;
    private string m_Skin = string.Empty;

    public override void Instantiate(GameObject iObject, CharacterObject iUser, bool isDelete, int iDuration, int iOffset)
    {
        m_Model = iObject;
        m_Data = iObject.GetComponent<GhostModelData>();
        m_Model.SetActive(true);
        m_IsDelete = isDelete;
        // The skin name is read once here, so a later change of the manager's skin name does not
        // affect this model's SetModelDir.
        m_Skin = Singleton<CharacterModelManager>.Instance.m_NowSkinName;
        m_Duration = iDuration;
        m_Offset = iOffset;
        m_ForceUpdate = false;
        m_User = iUser;
    }

    public override void Destroy()
    {
        // モデルを破棄する
        if (m_IsDelete)
        {
            if (m_Model != null) UnityEngine.Object.Destroy(m_Model);
        }
        else
        {
            if (m_Model != null) m_Model.SetActive(false);
        }

        //参照を殺す
        m_User            = null;
        m_Model           = null;
        m_Data            = null;
        m_NowAnimator     = null;
        m_NowEffectPivot  = null;
    }

    public override void Update(int iUpdateCnt)
    {
        // Runs only when (iUpdateCnt + m_Offset) is a multiple of m_Duration + 1, unless a forced
        // update is pending. With duration 2 and offset 1 the animator advances on counts 2, 5 and
        // 8; with duration 0 it advances on every count.
        if ((iUpdateCnt + m_Offset) % (m_Duration + 1) != 0 && !m_ForceUpdate) return;
        m_ForceUpdate = false;

        // In ModeHide the animator is not advanced, although the forced-update flag above has
        // already been cleared.
        if (m_NowAnimator != null && m_Mode != CharaMode.ModeHide) m_NowAnimator.UpdateAnimation(m_Duration);
    }


    /// <summary>
    /// Sets the model's base tilt for the current mode. In 3D only the "bf" skin is changed, and it
    /// is reset to no rotation. In 2D the tilt comes from the world rotation during 3D serial
    /// eating, or from the framework's slant angle otherwise, and the "bf" skin then overrides x
    /// with 60 and z with the Pacmania slant.
    /// </summary>
    public override void SetModelDir ()
    {
        if (m_User == null) return;

        bool isBF = (m_Skin == "bf");

        if (m_Mode == CharaMode.Mode3D)
        {
            if (isBF) m_Model.transform.localRotation = Quaternion.identity;
            return;
        }

        Vector3 r = Vector3.zero;
        GameFramework f = GameFramework.Instance;
        if (f != null)
        {
            if (f.GetSerialEatUtil().State == SerialEatUtil.SerialEatState.SerialEat3D)
            {
                r = f.GetWorldRotation();
                // During 3D serial eating the world rotation is tilted a further 2 degrees on x,
                // and the user's scale is also set from the animation settings.
                r.x -= 2;
                AnimationSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
                float scale = param._SerialEatMinionsScale;
                m_User.ModelScale = new Vector3(scale, scale, scale);
            }
            else
            {
                r = new Vector3(f.GetSlantCharaRotX(), 0, 0);
            }
        }

        Vector3 rMAM = Vector3.zero;
        if (isBF)
        {
            r.x = 60;
            // The effect pivot gets the opposite x angle, -60, to the model's 60; for other skins
            // it is set to zero.
            rMAM.x = -60;
            if (f != null) r.z = f.GetSlantPacmaniaRotZ();
        }
        m_Model.transform.localEulerAngles = r;
        if (m_NowEffectPivot != null) m_NowEffectPivot.transform.localEulerAngles = rMAM;
    }

    public override Transform GetEffectPivot()
    {
        return m_NowEffectPivot;
    }


    public override void SetRotationDir(Vector3 iDir)
    {
        // LookRotation points local +z along iDir, and the extra -90 degree local yaw applied
        // after it makes the model's local +x axis point along iDir instead.
        m_Model.transform.localRotation = Quaternion.LookRotation(iDir) * Quaternion.Euler(new Vector3(0, -90, 0));
    }

    public override void SetRotationEuler(Vector3 iEuler)
    {
        m_Model.transform.localEulerAngles = iEuler;
    }

    public override void SetRotationQuaternion(Quaternion iQuaternion)
    {
        m_Model.transform.localRotation = iQuaternion;
    }

    public override void SetMode(CharaMode iMode)
    {
        // 現在のモードと同じなら何もしない
        if (m_Mode == iMode && (iMode == CharaMode.Mode2D || iMode == CharaMode.Mode3D)) return;
        // Visibility requests that already match the current flag are ignored as well.
        if ((iMode == CharaMode.ModeVisible && m_IsVisible) || (iMode == CharaMode.ModeHide && !m_IsVisible)) return;

        // 今のモデルの状態を保存しておく
        if (this.State == ModelState.None) this.State = ModelState.Normal;


        switch (iMode)
        {
            // Hide only deactivates the current variant's root and clears the flag; m_Mode keeps
            // its 2D or 3D value, so ModeVisible can bring back the same variant.
            case CharaMode.ModeHide:
                {
                    // モードを非表示に変更する
                    this.NowModel.m_Root.SetActive(false);
                    m_IsVisible = false;
                    break;
                }

            case CharaMode.ModeVisible:
                {
                    // Which variant to show again is decided from the stored m_Mode, not from
                    // iMode.
                    bool is2D = (m_Mode == CharaMode.Mode2D);
                    this.m_IsVisible = true;
                    this.NowModel = is2D ? m_Data.m_Model2D : m_Data.m_Model3D;
                    this.m_IsChangeMode = true;
                    this.m_Data.m_Model2D.m_Root.SetActive(is2D);
                    this.m_Data.m_Model3D.m_Root.SetActive(!is2D);
                    break;
                }

            default:
                {
                    bool is2D = (iMode == CharaMode.Mode2D);
                    this.NowModel     = is2D ? m_Data.m_Model2D : m_Data.m_Model3D;
                    this.m_IsChangeMode = true;
                    // While hidden, the variant is switched but neither root is activated, so the
                    // new variant appears on a later ModeVisible.
                    if (this.m_IsVisible)
                    {
                        this.m_Data.m_Model2D.m_Root.SetActive(is2D);
                        this.m_Data.m_Model3D.m_Root.SetActive(!is2D);
                    }
                    m_Mode = iMode;
                    break;
                }
        }
        // After Visible or a 2D/3D switch the flag is set, so the saved State is reapplied to the
        // selected variant, which shows its part and restarts its animator.
        if (this.m_IsChangeMode)
        {
            SetState(this.State);
        }
    }

    public void SetState(ModelState iState)
    {
        // Skips only when the state is unchanged and no mode switch is pending.
        if (this.State == iState && !m_IsChangeMode) return;

        this.State = iState;
        this.m_IsChangeMode = false;

        // Parts are shown from the variant that matches m_Mode, while the animator is taken from
        // NowModel; SetMode assigns NowModel from that same mode before calling here.
        ModelData data = (m_Mode == CharaMode.Mode2D) ? m_Data.m_Model2D : m_Data.m_Model3D;
        _HideAllMode(data);

        // Activates the chosen part's root and makes its Effect transform the current effect
        // pivot, or clears the pivot when the part has no Effect.
        Action<ObjectData> part = delegate(ObjectData obj)
        {
            if (obj.m_Root != null && !obj.m_Root.activeSelf) obj.m_Root.SetActive(true);
            m_NowEffectPivot = (obj.m_Effect != null) ? obj.m_Effect.transform : null;
        };
        switch (iState)
        {
            case ModelState.Normal:
                part(data.m_Normal);
                this.m_NowAnimator = this.NowModel.m_Normal.m_Animator;
                break;
            case ModelState.Ijike:
                part(data.m_Ijike);
                this.m_NowAnimator = this.NowModel.m_Ijike.m_Animator;
                break;
            case ModelState.Angry:
                part(data.m_Angry);
                this.m_NowAnimator = this.NowModel.m_Angry.m_Animator;
                break;
            // Any state other than Normal, Ijike or Angry, including None, uses the Medama part.
            default:
                part(data.m_Medama);
                this.m_NowAnimator = this.NowModel.m_Medama.m_Animator;
                break;
        }

        if (m_NowAnimator != null)
        {
            m_NowAnimator.Play();
        }
    }

    public void BreakAnimation()
    {
        // Stops the current animator. Like the Set* forwarders below, it does nothing when there
        // is no animator or the mode is ModeHide.
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        m_NowAnimator.Stop();
    }

    public void SetWalkDir(Direction.DIR iDir)
    {
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        // Adds 1 because GhostModelAnimation.SetWalkDir uses the value as an index into
        // WalkDirStateList, whose entry 0 is WalkStop and whose later entries are the walk
        // directions.
        m_NowAnimator.SetWalkDir(iDir + 1);
    }

    public void SetAction(AnimState iAction)
    {
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        m_NowAnimator.SetAction(iAction);
    }

    public void SetCommonAction(CommonState iAction)
    {
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        m_NowAnimator.SetCommonAction(iAction);
    }

    public void SetGeneralAction(GeneralState iAction)
    {
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        m_NowAnimator.SetGeneralAction(iAction);
    }

    public void SetMoveMapAction(MoveMapState iAction)
    {
        if (m_NowAnimator == null || m_Mode == CharaMode.ModeHide) return;
        m_NowAnimator.SetMoveMapAction(iAction);
    }

    // モデルを全て非表示にする
    private void _HideAllMode (ModelData iModel)
    {
        // Deactivates only objects that are non-null and active, so parts without a root are
        // skipped.
        Action<GameObject> hideModel = delegate(GameObject obj)
        {
            if (obj != null && obj.activeSelf) obj.SetActive(false);
        };

        hideModel(iModel.m_Normal.m_Root);
        hideModel(iModel.m_Ijike. m_Root);
        hideModel(iModel.m_Angry. m_Root);
        hideModel(iModel.m_Medama.m_Root);
    }
}
