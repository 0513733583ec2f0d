/*
 * Plays a ghost's blow-out after being eaten. From its position at Init, it flies in an arc
 * towards x = ±0.75 × map block width, on the side given by its starting x, and y = -1, turning
 * from right to left halfway, and then deletes itself.
 */
using UnityEngine;
using PCE2;

/// <summary>
/// ゴースト
/// 吹き飛び状態
/// </summary>
public class StateGhostBlowOut : StateGhostBase
{
  private Vector3 _beginPos;

  public StateGhostBlowOut()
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
    // ratio runs from 0 at frame 0 to 1 at frame 100, for example 0.5 at frame 50.
    float ratio = (float)(_modeCnt.GetTime()%(delay+1))/(float)delay;

    MapObject mapObject = GameFw.GetCurrentMapObj();
    if( mapObject == null )
    {
      // Without a current map there is no target to fly to, so the ghost is removed at once.
      CharaObj.RequestDelete();
      return;
    }

    float rx = mapObject.GetMapBlockWidth()/2.0f * ( _beginPos.x > 0 ? 1.5f : -1.5f ) - _beginPos.x;
    float ry = -1.0f - _beginPos.y;

    CharaObj.CurrDir = ratio < 0.5f ? Direction.DIR.RIGHT : Direction.DIR.LEFT;
    CharaObj.PosX = _beginPos.x + rx * ratio;
    const float diamond = 15.0f;
    // The arc height does not depend on distance. Since height is |rx|/15, h works out to 15 - 60
    // × (0.5 - ratio)² for either sign of rx, giving 0 at the start and end and a lift of 15 at
    // ratio 0.5.
    float height = Mathf.Abs( rx ) / diamond;
    float h = Mathf.Abs( rx/height ) +
      ( rx < 0 ? 1.0f : -1.0f )*( rx*(0.5f-ratio) )*( rx*(0.5f-ratio) )/( height*rx/4 );
    CharaObj.PosY = _beginPos.y + ry * ratio + h;

    // The ghost is deleted once the counter reaches delay, and the position for that update is
    // still written.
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
