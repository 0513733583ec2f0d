/*
 * Idle end-of-game state that only resets its counter and then advances it each frame.
 */
using PCE2;
using UnityEngine;

public class StatePacmanGameEnd : StatePacmanBase
{

    public StatePacmanGameEnd()
        :   base()
    {
        _modeCnt.Reset(false);
    }

    public override void Init()
    {
        _modeCnt.Reset(true);
    }

    public override void Update()
    {
        _modeCnt.Update();
    }

    public override void Term()
    {

    }

}
