/*
 * Holds Pacman at its home block until the game starts playing, then switches to the normal state.
 */
using PCE2;
using UnityEngine;

public class StatePacmanGameWait : StatePacmanBase
{
    public StatePacmanGameWait()
        :   base()
    {
        _modeCnt.Reset(false);
    }

    public override void Init()
    {
        _modeCnt.Reset(true);

        var map_o = GameFw.GetCurrentMapObj();
        if (map_o != null)
        {
            Pacman.Pos = map_o.GetPos(map_o.GetPacmanHomeBlockPos());
        }

		var guntpCource = this.PlayInfo.GetTuningParamCource();
		if(guntpCource != null && guntpCource.IsBossAppear() && !guntpCource.IsSkipBossDemo())
		{
			// Starts at a negative z of 1.5 × _BossAppearPacEscapeHeight when the course has a
			// boss demo that is not skipped.
			Pacman.PosZ = AnimSetting._BossAppearPacEscapeHeight * -1.5f;        
		}
    }

    public override void Update()
    {
        if (GameFw.IsPlaying())
        {
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            return;
        }

        _modeCnt.Update();
    }

    public override void Term()
    {
    }

}
