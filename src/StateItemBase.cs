/// <summary>
/// Base for item states. CharaObj casts the parent controller to ItemStateController and reads its
/// character, and GameFw and PlayInfo chain from that, so they need SetCharacter to have run first.
/// Boss notifications answer 0 unless overridden, and _modeCnt is the per-state timer that the
/// states here reset in Init.
/// </summary>
public abstract class StateItemBase : StateBase
{
	public StateItemBase() { _modeCnt.Reset(false); }

    public virtual int NotifyBossDemo(PCE2.NotifyMessageBossAppear msg, int param=0) { return 0; }
    public virtual int NotifyBossDemo(PCE2.NotifyMessageBossExit msg, int param=0) { return 0; }

	// キャラクターオブジェクトを取得
	public ItemCharacterBase CharaObj { get { return ((ItemStateController)_parentController).GetCharacter(); } }

	// ゲームフレームワークを取得
	public GameFramework GameFw { get { return (GameFramework)CharaObj.GetParentFramework(); } }

	// ゲームプレイ情報を取得
	public GamePlayInfo PlayInfo { get { return GameFw.GetGamePlayInfo(); } }

	// ゲーム調整パラメータを取得
	public GameTuningParam Tuning { get { return Framework.Instance.GetGameTuningParam(); } }

	// アニメ調整パラメータを取得
	public AnimationSettingParam AnimSetting { get { return Framework.Instance.GetAnimationSettingParam(); } }

	// 内部モード用カウンタ
	protected PCE2.CountTimer _modeCnt = new PCE2.CountTimer(false);
}
