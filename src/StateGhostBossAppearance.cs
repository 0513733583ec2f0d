/*
 * Animates a ghost through a boss entrance driven by boss-demo messages. Start places it at a
 * negative Z offset, ApproachBoss moves it along an animation curve after a wait, and WaitGame
 * sets Z to 0 and waits for play to begin. Update runs the step for the current sub-state on each
 * frame. Once the game framework reports playing, the ghost is sent to kNestLoop.
 */
using UnityEngine;
using PCE2;

public class StateGhostBossAppearance : StateGhostBase
{
  private Vector3     _startPos = Vector3.zero;
  private Vector3     _targetPos = Vector3.zero;
  private int         _animationTime;
  private int         _animationWaitTime;
  private float       _animationDistance;
  private AnimationCurve _animationCurve = new AnimationCurve();
  /// <summary>
  /// Starts at None, so Update only counts frames until the Start message arrives.
  /// </summary>
  private SubState    _subState;


  private enum SubState : int
  {
    None = 0,
    Start,
    Landing,
    WaitGame,
    Max
  }

  public StateGhostBossAppearance()
  {
    _modeCnt.Reset(false);
  }

  public override void Init()
  {
    _modeCnt.Reset( true );
  }

  public override void Update()
  {
    switch( _subState )
    {
      case SubState.Start:    UpdateAppear();   break;
      case SubState.Landing:  UpdateLanding();  break;
      case SubState.WaitGame: UpdateWaitGame(); break;
    }
    _modeCnt.Update();
  }

  public override void Term()
  {
  }

  /// <summary>
  /// ゲームモード側からの通知処理
  /// </summary>
  public override int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param = 0 )
  {
    int ret = 0;
    switch( msg )
    {
      case PCE2.NotifyMessageBossAppear.Start:
        {
          OnAppear();
          break;
        }
      case PCE2.NotifyMessageBossAppear.CombineBossMinion:
        {
          // Messages that only concern the boss return 0 without any action here.
          break;
        }
      case PCE2.NotifyMessageBossAppear.CompressBossMinion:
        {
          break;
        }
      case PCE2.NotifyMessageBossAppear.ExpandBoss:
        {
          break;
        }
      case PCE2.NotifyMessageBossAppear.ApproachBoss:
        {
          OnLanding();
          break;
        }
      case PCE2.NotifyMessageBossAppear.WaitGame:
        {
          OnWaitGame();
          break;
        }
      default:
        break;
    }
    return ret;
  }



  //----------------------------------------------------
  // 登場アニメーション開始
  //----------------------------------------------------
  private void OnAppear()
  {
    // The start offset is 1.5 times the escape height, negated.
    _animationDistance = AnimSetting._BossAppearPacEscapeHeight * -1.5f;
    CharaObj.PosZ = _animationDistance;
    _subState = SubState.Start;
    _modeCnt.Reset( true );
  }

  private void UpdateAppear()
  {
  }

  private void OnLanding()
  {
    _startPos = CharaObj.Pos;
    _targetPos = CharaObj.Pos;
    _animationTime = AnimSetting._BossAppearPacEscapeTime;
    _animationCurve = AnimSetting._otherStageTransAnimCurveEnter;

    // Landing waits for the boss approach time plus the combine time minus the escape start time,
    // never less than 0; for example 60 + 30 - 40 = 50 frames.
    _animationWaitTime = Mathf.Max( 0
      , AnimSetting._BossAppearBossApproachTime
      + AnimSetting._BossAppearBossCombineExpansionWaitTime
      - AnimSetting._BossAppearPacEscapeStartTime );

    _subState = SubState.Landing;
    _modeCnt.Reset( true );
  }

  private void UpdateLanding()
  {
    // Before the wait ends, t is clamped to 0; after that it rises to 1 over _animationTime. For
    // example, a wait of 50, a time of 80 and a length of 60 give t = 0.5.
    float t = Mathf.Clamp01( (float)( _modeCnt.GetTime() - _animationWaitTime )/_animationTime );
    // Z is the start offset scaled by the curve value, so the curve's values at 0 and 1 decide
    // where the ghost begins and ends.
    CharaObj.PosZ = _animationDistance * _animationCurve.Evaluate( t );
  }

  private void OnWaitGame()
  {
    CharaObj.PosZ = 0.0f;
    _subState = SubState.WaitGame;
    _modeCnt.Reset(true);
  }

  private void UpdateWaitGame()
  {
    // Polled on every update, so the nest-loop request goes out on the first frame that play is
    // running.
    if ( GameFw.IsPlaying() )
    {
      CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kNestLoop );
    }
  }

}
