/*
 * Runs the same arc-and-delete motion as StateGhostBlowOut for a ghost sent to kDestruction, for
 * example by the Destruction message, starting from its position at Init.
 */
using UnityEngine;
using PCE2;

/// <summary>
/// ゴースト
/// 破壊状態
/// </summary>
public class StateGhostBossDestruction : StateGhostBase
{
  private Vector3 _beginPos;

  public StateGhostBossDestruction()
  {
    _modeCnt.Reset( false );
  }

  public override void Init()
  {
    _modeCnt.Reset( true );

    _beginPos = CharaObj.Pos;
  }

  //************************************************************************
  //更新処理
  //引数：なし
  //返値：なし
  //説明：
  //************************************************************************
  public override void Update()
  {
    const int delay = 100;
    // ratio goes from 0 at frame 0 to 1 at frame 100, so the whole flight lasts delay frames.
    float ratio = (float)(_modeCnt.GetTime()%(delay+1))/(float)delay;

    MapObject mapObject = GameFw.GetCurrentMapObj();
    if( mapObject == null )
    {
      // With no current map the ghost is removed at once instead of flying.
      CharaObj.RequestDelete();
      return;
    }

    float rx = mapObject.GetMapBlockWidth()/2.0f * ( _beginPos.x > 0 ? 1.5f : -1.5f ) - _beginPos.x;
    float ry = -1.0f - _beginPos.y;

    CharaObj.CurrDir = ratio < 0.5f ? Direction.DIR.RIGHT : Direction.DIR.LEFT;
    CharaObj.PosX = _beginPos.x + rx * ratio;
    const float diamond = 15.0f;
    // Here h reduces to 15 - 60 × (0.5 - ratio)², so the arc starts and ends at 0 and peaks 15
    // units up at ratio 0.5, whatever the horizontal distance.
    float height = Mathf.Abs( rx ) / diamond;
    float h = Mathf.Abs( rx/height ) +
      ( rx < 0 ? 1.0f : -1.0f )*( rx*(0.5f-ratio) )*( rx*(0.5f-ratio) )/( height*rx/4 );
    CharaObj.PosY = _beginPos.y + ry * ratio + h;

    // Deletion is requested once the counter reaches delay, after this update's position has been
    // written.
    if( _modeCnt.GetTime() >= delay )
    {
      CharaObj.RequestDelete();
    }
    _modeCnt.Update();
  }

  //************************************************************************
  //終了処理
  //引数：なし
  //返値：なし
  //説明：
  //************************************************************************
  public override void Term()
  {
  }
}
