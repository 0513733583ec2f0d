/*
 * Walks a ghost out to the nest block and hands it back to normal play once it reaches that
 * block's Y. Each Update first lines the ghost up with the block on X, then moves it up. A ghost
 * following in a train steps only when its train target allows it. On arrival the ghost is snapped
 * to the block, and its eaten count and direction are cleared. A nearly empty train is given more
 * minions, and the next state is set to kNormal.
 */
using UnityEngine;
using PCE2.Ghost;

public class StateGhostNestExit : StateGhostBase
{

    public StateGhostNestExit()
    {
        _modeCnt.Reset(false);
    }

    public override void Init()
    {
        if (CharaObj == null)
        {
            return;
        }

        CharaObj.SetModelMode2D();
    }

    public override void Update()
    {
        if (CharaObj == null)
        {
            return;
        }

        MapObject currMap = CharaObj.GetCurrentMapObj();
        if (currMap == null)
        {
            return;
        }

        base.Update();

        bool isTrainHead = true;

        Vector3 tgtPos = Vector3.zero;
        if(CharaObj.GetParentTrainObject() != null)
        {
            // Only a follower in a train gets a target. A train head, or a ghost with no train,
            // keeps isTrainHead true and moves freely.
            isTrainHead = CharaObj.IsTrainHead();
            if(!isTrainHead)
            {
                tgtPos = CharaObj.GetTrainTargetPos();
            }
        }

        float ghostWaapSpeed = PlayInfo.GetGhostWaapSpeed();
        Vector3 spawnPos = currMap.GetPos( currMap.GetNestBlockPos() );
        // Steps are taken only when FreezeCnt reports stop, but the arrival check below runs
        // either way.
        if ( CharaObj.FreezeCnt.IsStop() )
        {
            // Within one step of the block's X the ghost snaps to it and turns up. Example: X 10.1
            // against 10 at speed 0.2 snaps to 10.
            if ( Mathf.Abs( CharaObj.PosX - spawnPos.x ) < ghostWaapSpeed )
            {
                CharaObj.CurrDir = Direction.DIR.UP;
                CharaObj.PosX = spawnPos.x;

                if ( Mathf.Abs( CharaObj.PosY - spawnPos.y ) < 2.0f && CharaObj.IsIjike() )
                {
                    // Near the block's Y, an IsIjike ghost is slowed to at most 0.05 per step.
                    ghostWaapSpeed = Mathf.Min( ghostWaapSpeed, 0.05f );
                }

                if(isTrainHead || tgtPos.y >= CharaObj.PosY)
                {
                    CharaObj.PosY += ghostWaapSpeed * Direction.GetDirY( CharaObj.CurrDir );
                }
            }
            else if ( CharaObj.PosX < spawnPos.x )
            {
                CharaObj.CurrDir = Direction.DIR.RIGHT;

                if(isTrainHead || tgtPos.x != CharaObj.PosX)
                {
                    CharaObj.PosX += ghostWaapSpeed;
                }
            }
            else
            {
                CharaObj.CurrDir = Direction.DIR.LEFT;
                if (isTrainHead || tgtPos.x != CharaObj.PosX)
                {
                    CharaObj.PosX -= ghostWaapSpeed;
                }
            }
        }

        // Reaching or passing the block's Y ends the exit.
        if ( CharaObj.PosY >= spawnPos.y )
        {
            CharaObj.PosX = spawnPos.x;
            CharaObj.PosY = spawnPos.y;

            TrainObject to = CharaObj.GetParentTrainObject();
            if ( to != null )
            {
                if(to.GetTrainGhostNum() <= 1)
                {
                    // A train with at most one ghost gets minions equal to the fruit count, capped
                    // at the tuning limit. For example, 5 fruits with a limit of 3 adds 3.
                    to.AddSpawnMinions(Mathf.Min(PlayInfo.FruitNum, TuningGhost._trainSpawnAddGhostNumLimit));
                }
            }
            CharaObj.SetEatenCnt( 0 );
            CharaObj.CurrDir = Direction.DIR.NOTHING;

            CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kNormal );

        }
    }

    public override void Term()
    {

    }
}
