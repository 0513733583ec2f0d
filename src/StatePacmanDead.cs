/*
 * Handles a Pacman death. Init takes one life and clears bombs; if no lives remain, it spawns a
 * separate dead-Pacman model and moves the real Pacman aside. Update hands over to resurrection
 * while lives remain; otherwise it times the miss sounds and vibration against _pacmanDeadAnimTime
 * and notifies the framework. Term removes the dead model.
 */
using UnityEngine;
using PCE2;

public class StatePacmanDead : StatePacmanBase
{
	private SoundManager.SEHandle _seHandle;
	private PacmanDeadCharacter _deadPacman;

    public StatePacmanDead()
        :   base()
    {
        _modeCnt.Reset(false);
    }

    public override void Init()
    {
        _modeCnt.Reset(true);
        PlayInfo.AddZanki(-1);
        PlayInfo.ResetBombStock();

		if (PlayInfo.Zanki <= 0)
		{
			_seHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss1);
			Pce2Input.SetVibrate(Pce2Input.VibrateType.DEAD);

			// The dead model is offset by -0.5 on z from the old position.
			_deadPacman = GameFw.CreateDeadPacman(this.Pacman.Pos + new Vector3(0, 0, -0.5f));
			this.Pacman.Pos = new Vector3(-6, 15, -30);
		}
    }

    public override void Update()
    {
        // With lives left, the switch happens on the first Update, before any timing.
        if (PlayInfo.Zanki > 0)
        {
            Pacman.StateCtrl.SetNextState(PacmanState.kResurrection);
            return;
        }
		else if (_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime - 12)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss2);
			Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);
		}
        else if (_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime)
        {
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Miss2);
			SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _seHandle);
			Pce2Input.SetVibrate(Pce2Input.VibrateType.MISSED);


			QuestController.NotifyTouchAngryGhost();
        }

        // NO_PACMAN is sent once, on the first frame after the post time has passed.
        if (_modeCnt.GetTime() == Tuning._pacmanDeadAnimTime + Tuning._pacmanGameOverDeadPostTime + 1)
        {
            GameFw.Notify(GameFramework.NotifyLabel.NO_PACMAN);
        }

		// Every frame the real Pacman is held at z -1000 while the dead model plays.
		this.Pacman.Pos = Vector3.zero;
		this.Pacman.PosZ = -1000.0f;
        _modeCnt.Update();
    }

    public override void Term()
    {
		if (_deadPacman != null)
		{
			_deadPacman.RequestDelete();
			_deadPacman = null;
		}
    }

}
