/*
 * Plays Pacman's jump when the stage is cleared. Init switches to the 3D model, starts the jump
 * action, shakes the map and flashes the screen. Update raises Pacman along the height curve and
 * sets it down at z 0 once _flyTime ticks pass; Term forces the same landing.
 */
using UnityEngine;
using UI;

public class StatePacmanGameClear : StatePacmanBase
{
    private float _flyTime;
	private AnimationCurve _flyAnimCurve;
	private Vector3 _flyBeginPos = new Vector3();
	private Vector3 _flyEndPos = new Vector3();
	private float _flyHeight = 150;

	private Vector3 _spacePos = new Vector3();

    public StatePacmanGameClear()
        :   base()
    {
        _modeCnt.Reset(false);
    }

    public override void Init()
    {
		AnimationSettingParam _animParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        _flyBeginPos = Pacman.Pos;
        // Begin and end are the same point, so only the height changes.
        _flyEndPos = Pacman.Pos;

		_flyHeight = _animParam._sameStageTransAnimHeightStay;

		_flyTime = _animParam._sameStageTransAnimTimeStayMax;
		_flyAnimCurve = _animParam._sameStageTransAnimCurveStay;

        if (Pacman.Model.Mode == PCE2.CharacterModel.CharaMode.Mode2D)
        {
            Pacman.SetModelMode3D();
        }
        Pacman.Model.SetAction(PCE2.Pacman.Animation.PacmanActionList.Jump);
        Pacman.ModelQuat = Quaternion.identity;
		GameFw.GetMapFramework().StartVibration(Direction.DIR.RIGHT, 0, MapTransEffect.VibType.SAME_MOVE_MAP, 1.0f);
		UIUtility.Instance.FlashDisplay();
        _modeCnt.Reset(true);
    }

    public override void Update()
    {
        // A _flyTime of 0 or less lands at once, so the division below never sees 0.
        if (_modeCnt.GetTime() >= _flyTime)
        {
            if (Pacman.Model.Mode == PCE2.CharacterModel.CharaMode.Mode3D)
            { Pacman.Model.BreakAnimation(); }
            Pacman.PosX = _flyEndPos.x;
            Pacman.PosY = _flyEndPos.y;
            Pacman.PosZ = 0.0f;
        }
        else
        {
            float t=Mathf.Clamp01(_modeCnt.GetTime()/_flyTime);
			float s = _flyAnimCurve.Evaluate(t);
			float sizeX = _flyEndPos.x - _flyBeginPos.x;
            float sizeY = _flyEndPos.y - _flyBeginPos.y;
			var height = _flyHeight;
			Pacman.PosX=_flyBeginPos.x+sizeX*t;
			Pacman.PosY = _flyBeginPos.y + sizeY * t;
			// Example: height 150, curve 0.5 and a begin z of 0 give a PosZ of -75.
			Pacman.PosZ = -(_flyBeginPos.z + height * s);
        }
        _modeCnt.Update();
    }

    public override void Term()
    {
        if (Pacman.Model.Mode==PCE2.CharacterModel.CharaMode.Mode3D)
        { Pacman.Model.BreakAnimation(); }
        Pacman.PosX = _flyEndPos.x;
        Pacman.PosY = _flyEndPos.y;
        Pacman.PosZ = 0.0f;
    }

}
