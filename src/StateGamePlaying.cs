/*
 * Runs the in-game play session as a per-frame phase machine: a ready countdown and start jingle,
 * play, animated moves between maps, and the game-over result flow. Other code queues NotifyLabel
 * events with Notify and requests phases with SetPhase. Each Update first drains that queue, then
 * swaps in the handlers from the matching PhaseParam entry, then runs the current update handler.
 * A single CountTimer advances once per Update and is restarted by OnMoveMap and OnGameOver, so
 * every map-move curve is evaluated against counts since the last restart.
 */
using System.Collections.Generic;
using PCE2;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class StateGamePlaying : StateGameBase
{
	/// <summary>
	/// Set by the score-attack result callback, or at once for other modes; UpdateGameover needs it
	/// before it reports GAMEOVER_COMPLETE.
	/// </summary>
	private bool _isEndResult;

	/// <summary>
	/// Goes from NONE to SHOT through the result display callback, then from SHOT to WORKING once
	/// UpdateGameover has sent GAMEOVER_FIREWORKS.
	/// </summary>
	private StateGamePlaying.FireworksMode _fireworksMode;

	/// <summary>
	/// Set when an END_NOTIFY_ANIMATION notification is drained in Update, and cleared together
	/// with _isEndResult when normal completion is reported.
	/// </summary>
	private bool _isEndAnimationEndNotify;

	/// <summary>
	/// Bloom on the maze camera, looked up in Init; it stays null when that camera is missing, and
	/// same-floor moves then skip the bloom animation.
	/// </summary>
	private Bloom _bloom;

	private bool _isRetrySoon;

	/// <summary>
	/// Countdown started by the retry input in UpdateGameover; GAMEOVER_COMPLETE waits until it
	/// stops, 30 counts later.
	/// </summary>
	private PCE2.CountTimer _soundTime = new CountTimer(true);

	private StateGamePlaying.BlinkStat _blinkStat;

	/// <summary>
	/// Once set, UpdateGameover returns at once. This private flag is never cleared in this class,
	/// so GAMEOVER_COMPLETE is sent at most once per instance.
	/// </summary>
	private bool _isNotifyComplete;

	/// <summary>
	/// Notifications queued by Notify; Update handles them in arrival order and clears the list
	/// every frame.
	/// </summary>
	protected List<StateGamePlaying.NotifyLabel> _notifyList;

	protected StateGamePlaying.Phase _phase = StateGamePlaying.Phase.INIT;

	protected GamePlayInfo _gamePlayInfo;

	protected GameFramework _gameFramework;

	/// <summary>
	/// True while the new map's model is still loading; UpdateMoveMap clears it and sets up the map
	/// characters on the first frame the model reports ready.
	/// </summary>
	protected bool _isMapSetupWorking = true;

	/// <summary>
	/// Advances one unit per Update call; it is restarted as a count-up for each map move and as a
	/// 300-count countdown on game over.
	/// </summary>
	protected CountTimer _timer;

	protected int _lastTime;

	protected CountTimer _readyStartTimer = new CountTimer(true);

	/// <summary>
	/// Phase requested by SetPhase and not yet applied; NONE means nothing is pending, and because
	/// NONE is the enum's first member the field starts out with no request.
	/// </summary>
	protected StateGamePlaying.Phase _nextPhase;

	/// <summary>
	/// Handler table searched by phase in Update; the first entry whose _phase matches is used.
	/// </summary>
	protected List<StateGamePlaying.PhaseParam> _phaseParamList;

	protected StateGamePlaying.ProcessFunc _updateFunc;

	protected StateGamePlaying.ProcessFunc _preUpdateFunc;

	/// <summary>
	/// Frames spent in the current phase. It is reset to 0 on entry and incremented after each
	/// update handler call, so the handler sees 0 on its first frame.
	/// </summary>
	protected int _phaseCount;

	/// <summary>
	/// Length of the current map move in timer counts; the move is complete once _timer reaches it.
	/// </summary>
	protected int _moveMapTimeMax;

	/// <summary>
	/// Per-frame position handler that OnMoveMap picks for the current kind of transition.
	/// </summary>
	protected StateGamePlaying.ProcessMoveMapFunc _moveMapFunc;

	/// <summary>
	/// Table entry for the current other-floor move, giving distances, curves and fade timings; it
	/// keeps its old value when OnMoveMap finds no matching id.
	/// </summary>
	protected MoveOtherMapData _moveMapData;

	public StateGamePlaying()
	{
		_notifyList = new List<StateGamePlaying.NotifyLabel>();
		_timer = new CountTimer(true);
	}

	~StateGamePlaying()
	{
	}
	
	/// <summary>
	/// Only records the request. The switch happens in the next Update, and if several requests
	/// come before then the last one wins.
	/// </summary>
	protected void SetPhase(StateGamePlaying.Phase newPhase)
	{
		Debug.Log("StateGamePlaying.SetPhase:" + newPhase.ToString());
		_nextPhase = newPhase;
	}
	
	public override void Init()
	{
		// Caches the framework and play info from the owning controller; the cast throws if the
		// parent is not a GameStateController.
		_gameFramework = ((GameStateController)_parentController).GetGameFramework();
		_gamePlayInfo = _gameFramework.GetGamePlayInfo();
		Camera cam = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.MAZE);
		if (cam != null)
		{
			_bloom = cam.GetComponent<Bloom>();
		}
	}
	
	public override void Update()
	{
		// Advances the shared timer before any handler runs, so map-move handlers see this frame's
		// count.
		_timer.Update(1);
		// A GAME_END queued during the previous frame calls SetPhase here, and the phase lookup
		// below applies it in this same Update.
		foreach (StateGamePlaying.NotifyLabel current in _notifyList)
		{
			switch (current)
			{
			case StateGamePlaying.NotifyLabel.MOVE_MAP:
				OnMoveMap();
				break;
			case StateGamePlaying.NotifyLabel.GAME_END:
				SetPhase(StateGamePlaying.Phase.GAMEOVER);
				break;
			case StateGamePlaying.NotifyLabel.END_NOTIFY_ANIMATION:
				_isEndAnimationEndNotify = true;
				break;
			}
		}
		_notifyList.Clear();
		// If no PhaseParam matches, _nextPhase stays pending and the old handlers keep running;
		// the lookup is tried again every Update.
		if (_nextPhase != StateGamePlaying.Phase.NONE)
		{
			foreach (StateGamePlaying.PhaseParam current2 in _phaseParamList)
			{
				if (current2._phase == _nextPhase)
				{
					_updateFunc = current2._updateFunc;
					_preUpdateFunc = current2._preUpdateFunc;
					_phaseCount = 0;
					_phase = _nextPhase;
					_nextPhase = StateGamePlaying.Phase.NONE;
					// The entry callback runs after _phase and the handlers are switched, so it
					// sees the new phase; a SetPhase made inside it is applied on the next Update.
					if (current2._onFunc != null)
					{
						current2._onFunc();
					}
					break;
				}
			}
		}
		if (_updateFunc != null)
		{
			_updateFunc();
		}
		_phaseCount++;
	}
	
	public override void Term()
	{
	}
	
	/// <summary>
	/// Runs the current phase's optional pre-update handler; it is separate from Update and does
	/// not apply pending phase changes.
	/// </summary>
	public void PreUpdate()
	{
		if (_preUpdateFunc != null)
		{
			_preUpdateFunc();
		}
	}
	
	/// <summary>
	/// Queued rather than handled at once; the label takes effect at the start of the next Update.
	/// </summary>
	public void Notify(StateGamePlaying.NotifyLabel label)
	{
		_notifyList.Add(label);
	}
	
	protected virtual void OnInit()
	{
		SetPhase(StateGamePlaying.Phase.READY);
	}
	
	protected virtual void UpdateInit()
	{
	}
	
	/// <summary>
	/// Chooses the ready countdown length: 45 by default, and 1 for a READY_GO restart, a boss
	/// battle with its demo skipped, or a tutorial course.
	/// </summary>
	protected virtual void OnReady()
	{
		int time = 45;
		if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.READY_GO)
		{
			time = 1;
		}
		else
		{
			GamePlayInfo gpi = GameFramework.Instance.GetGamePlayInfo();
			if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE && Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS)
			{
				// A boss battle whose demo is not skipped bypasses the countdown and the start
				// notice and goes straight to PLAYING.
				if (gpi != null && !gpi.BossDemoSkip)
				{
					OnReadyGoEnd();
					return;
				}
				time = 1;
			}
			else if (gpi != null)
			{
				GameTuningParamCource tpcc = GameFramework.Instance.GetGamePlayInfo().GetTuningParamCource();
				if (tpcc != null && tpcc.IsTutorial())
				{
					time = 1;
				}
			}
		}
		_readyStartTimer.InitCountDown(time, true);
	}
	
	/// <summary>
	/// Ticks the countdown one unit per frame and starts the start notice on the frame it stops;
	/// after that, further calls do nothing.
	/// </summary>
	protected virtual void UpdateReady()
	{
		if (_readyStartTimer.IsRunning())
		{
			_readyStartTimer.Update(1);
			if (_readyStartTimer.IsStop())
			{
				OnReadyGo();
			}
			return;
		}
	}
	protected virtual void OnReadyGo()
	{
		// isShort selects the short start jingle and HUD notice. A pending BossDemoSkip forces it
		// and is cleared here, so it affects one start only.
		bool isShort = Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.READY_GO;
		GamePlayInfo gpi = GameFramework.Instance.GetGamePlayInfo();
		if (gpi != null && gpi.BossDemoSkip)
		{
			isShort = true;
			gpi.BossDemoSkip = false;
		}
		// In adventure mode the long start is kept only for a tutorial run, where the course is
		// the first entry of its area table and its record shows zero plays. Example: replaying
		// that first course with PlayCount 1 gives isTutorial false, so isShort becomes true.
		if (!isShort && Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			int id = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			GameTuningParam tunig = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameTuningParamCource cource = tunig.GetTuningParamCource(id);
			GameTuningParamCource[] area = tunig.GetTuningParamCourceTableOfAdvArea(cource.advAreaId);
			bool isTutorial = false;
			if (area[0].courceId == id)
			{
				GameRecords.AdvParam advParam = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().GetAdvParam(id);
				if (advParam != null && advParam.PlayCount == 0)
				{
					isTutorial = true;
				}
			}
			isShort = !isTutorial;
		}
		if (isShort)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(BGMTagEnum.BGMTag.StartShort, false);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(BGMTagEnum.BGMTag.Start, false);
		}
		DisplayGame.Controll displayGame = GameFramework.Instance.GetHudControll();
		if (displayGame != null)
		{
			// The move to PLAYING is driven by the HUD calling OnReadyGoEnd when its notice ends;
			// without a HUD no callback is registered.
			displayGame.CallStartNotify(new System.Action(this.OnReadyGoEnd), isShort);
		}
	}
	public virtual void OnReadyGoEnd()
	{
		// Tells the framework the start notice is done, then requests PLAYING for the next Update.
		_gameFramework.Notify(GameFramework.NotifyLabel.READY_GO);
		SetPhase(StateGamePlaying.Phase.PLAYING);
	}
	/// <summary>
	/// Runs from Update when a MOVE_MAP notification is drained, so the MOVE_MAP phase it requests
	/// takes effect within the same frame.
	/// </summary>
	public virtual void OnMoveMap()
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		int newIndex = mf.GetMapIndex();
		// Loads data and model for the map index the framework already points at. The model may
		// finish later, which _isMapSetupWorking tracks.
		mf.SetupData(newIndex);
		mf.SetupModel(newIndex);
		_isMapSetupWorking = true;
		SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kStageUpdate, 0f);
		Debug.Log("map move start: flag=" + mf.GetMapChangeFlag() + " newIndex=" + newIndex);
		// OTHER_FLOOR and OTHER_FLOOR_REV use an animation table entry and one of four handlers.
		// Any other flag is a same-floor move that cross-fades and uses the ChangeOtherMapType
		// already set.
		if (mf.GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR || mf.GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR_REV)
		{
			SetPhase(StateGamePlaying.Phase.MOVE_MAP);
			AnimationSettingParam animSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
			if (mf.GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR)
			{
				_moveMapTimeMax = (int)animSettingParam._otherStageTransAnimTimeStayMax;
			}
			else
			{
				_moveMapTimeMax = (int)animSettingParam._otherStageTransRevAnimTimeStayMax;
			}
			int id = animSettingParam._moveOtherMapDataId;
			if (id == 1 && GameFramework.Instance.GetSlantData()._isDisablePerspectiveCamera)
			{
				id = 6;
			}
			// Reset before the search so that, when no table entry has the id, the NONE handler is
			// chosen below.
			GameFramework.Instance.SetChangeOtherMapType(GameFramework.ChangeOtherMapType.NONE);
			for (int i = 0; i < animSettingParam._otherStageMapDataTbl.Length; i++)
			{
				if (animSettingParam._otherStageMapDataTbl[i]._id == id)
				{
					_moveMapData = animSettingParam._otherStageMapDataTbl[i];
					GameFramework.Instance.SetChangeOtherMapType(this._moveMapData._otherStageMapType);
					break;
				}
			}
			switch (GameFramework.Instance.GetChangeOtherMapType())
			{
			case GameFramework.ChangeOtherMapType.NONE:
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMapMoveNone);
				break;
			case GameFramework.ChangeOtherMapType.TYPE_DEFAULT:
			{
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMoveOtherMapDefault);
				MapObject mapObj = mf.GetMapObject(newIndex);
				Vector3 pos = mapObj.Pos;
				// Starts the default forward move with the new map pushed back to z =
				// _mapDistance, the same start depth UpdateMoveOtherMapDefault gives a map with
				// diff 0 (distance × (0+1)).
				pos.z = _moveMapData._mapDistance;
				mapObj.Pos = pos;
				break;
			}
			case GameFramework.ChangeOtherMapType.TYPE_LR:
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMoveOtherMapLR);
				break;
			case GameFramework.ChangeOtherMapType.TYPE_UD:
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMoveOtherMapUD);
				break;
			}
		}
		else
		{
			SetPhase(StateGamePlaying.Phase.MOVE_MAP);
			AnimationSettingParam animSettingParam2 = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
			_moveMapTimeMax = (int)animSettingParam2._sameMapMoveTime;
			// For same-floor moves the handler depends on a type set earlier; TYPE_LR and TYPE_UD
			// do not assign _moveMapFunc here.
			switch (GameFramework.Instance.GetChangeOtherMapType())
			{
			case GameFramework.ChangeOtherMapType.NONE:
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMapMoveNone);
				break;
			case GameFramework.ChangeOtherMapType.TYPE_DEFAULT:
				_moveMapFunc = new StateGamePlaying.ProcessMoveMapFunc(this.UpdateMoveSameMapDefault);
				break;
			case GameFramework.ChangeOtherMapType.TYPE_LR:
				break;
			case GameFramework.ChangeOtherMapType.TYPE_UD:
				break;
			}
			// Both maps start fully transparent. The new one is faded in by FadeinMapModel, and
			// the old one by SetFadeOut on the first handler frame.
			MapObject mapObj2 = mf.GetMapObject(newIndex);
			if (mapObj2 != null && mapObj2.Model != null)
			{
				if (!mapObj2.Model.IsAlpha)
				{
					mapObj2.Model.EnableAlphaMaterial();
				}
				mapObj2.SetWallAlpha(0f);
			}
			// The previous map index is recovered from the requested jump. Example: new index 3
			// after a jump of +1 gives 2; after a jump of -1 it gives 4.
			int prevIndex = mf.GetMapIndex() - GameFramework.Instance.GetRequestedChangeMapDiff();
			MapObject mapObj3 = mf.GetMapObject(prevIndex);
			if (mapObj3 != null && mapObj3.Model != null)
			{
				if (!mapObj3.Model.IsAlpha)
				{
					mapObj3.Model.Hide();
					mapObj3.Model.EnableAlphaMaterial();
				}
				mapObj3.SetWallAlpha(0f);
			}
		}
		// Restarts the shared timer. This runs before the phase handler in the same Update, so the
		// first move frame sees the restart value, which UpdateMoveSameMapDefault compares with 0.
		_timer.InitCountUp(true);
	}
	
	protected virtual void UpdateMoveMap()
	{
		// Polls each frame until the new map's model is ready, then sets up its characters once.
		if (_isMapSetupWorking)
		{
			MapFramework mf = GameFramework.Instance.GetMapFramework();
			int i = mf.GetMapIndex();
			MapObject mapObj = mf.GetMapObject(i);
			if (mapObj != null && mapObj.IsModelSetuped())
			{
				_isMapSetupWorking = false;
				mf.SetupMapCharacterModel(i);
			}
		}
		// A _moveMapTimeMax of zero completes on the first frame, so the division in the else
		// branch is never reached.
		bool isComplete = _timer.GetTime() >= _moveMapTimeMax;
		if (_moveMapFunc != null)
		{
			// The handler is also called on the completing frame, with isComplete true, so it can
			// snap every map to its final position.
			_moveMapFunc(isComplete);
		}
		if (isComplete)
		{
			Debug.Log("Move map end");
			// On completion this requests PLAYING, restores the camera mode, reports
			// MOVE_MAP_COMPLETE and drops the new map's alpha material.
			SetPhase(StateGamePlaying.Phase.PLAYING);
			SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.ReturnInitialGameMode();
			_gameFramework.Notify(GameFramework.NotifyLabel.MOVE_MAP_COMPLETE);
			MapFramework mf2 = GameFramework.Instance.GetMapFramework();
			int index = mf2.GetMapIndex();
			MapObject mapObj2 = mf2.GetMapObject(index);
			if (mapObj2 != null && mapObj2.Model != null)
			{
				mapObj2.Model.DisableAlphaMaterial();
			}
			GameFramework.ChangeMapFlag flag = mf2.GetMapChangeFlag();
			if (flag == GameFramework.ChangeMapFlag.OTHER_FLOOR || flag == GameFramework.ChangeMapFlag.OTHER_FLOOR_REV)
			{
				// After the move the background keeps running at normal speed: 1 forward, or -1
				// for a reverse move.
				float speed = (flag != GameFramework.ChangeMapFlag.OTHER_FLOOR_REV) ? 1f : -1f;
				Singleton<MapModelManager>.Instance.SetBackGroundAnimationSpeed(speed);
			}
		}
		else
		{
			MapFramework mf3 = GameFramework.Instance.GetMapFramework();
			GameFramework.ChangeMapFlag flag2 = mf3.GetMapChangeFlag();
			if (flag2 == GameFramework.ChangeMapFlag.OTHER_FLOOR || flag2 == GameFramework.ChangeMapFlag.OTHER_FLOOR_REV)
			{
				// During an other-floor move the background speed is 1 plus the curve value times
				// the maximum speed, with the curve negated for reverse. Example: curve 0.8 and
				// max 10 give 9 forward; a reverse curve of 0.8 gives -8 + 1 = -7.
				float t = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
				float factor = (flag2 != GameFramework.ChangeMapFlag.OTHER_FLOOR_REV) ? this._moveMapData._otherStageMapTunnelSpeedCurve.Evaluate(t) : (this._moveMapData._otherStageRevMapTunnelSpeedCurve.Evaluate(t) * -1f);
				float time = factor * this._moveMapData._otherStageTunnelMaxSpeed;
				Singleton<MapModelManager>.Instance.SetBackGroundAnimationSpeed(time + 1f);
			}
		}
	}
	
	/// <summary>
	/// Frees the map object left behind. The second argument is true only when the new map does not
	/// share the previous one's model.
	/// </summary>
	private void ReleasePrevMapObject()
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		int prevIndex = mf.GetMapIndex() - GameFramework.Instance.GetRequestedChangeMapDiff();
		MapObject prevMapObj = mf.GetMapObject(prevIndex);
		MapObject newMapObj = mf.GetMapObject(mf.GetMapIndex());
		bool isSameMapModel = newMapObj.IsSameMapModel(prevMapObj);
		mf.ReleaseMapObj(prevIndex, !isSameMapModel);
	}
	
	/// <summary>
	/// Handler for moves with no animation type; on every frame it snaps each loaded map to z 0.
	/// </summary>
	private void UpdateMapMoveNone(bool isComplete)
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		int mapNum = mf.GetMapObjectNum();
		for (int i = 0; i < mapNum; i++)
		{
			MapObject mapObj = mf.GetMapObject(i);
			if (mapObj != null && mapObj.Model != null)
			{
				Vector3 pos = mapObj.Pos;
				pos.z = 0f;
				mapObj.Pos = pos;
				mapObj.PosWithVib = pos;
			}
		}
		// The test is an exact match, so the previous map is released only on the frame the count
		// equals 4.
		if (_timer.GetTime() == 4)
		{
			ReleasePrevMapObject();
		}
	}
	
	/// <summary>
	/// Fades by counts since the move began. t is not clamped but alpha is, and a zero fade time
	/// skips the fade instead of dividing by zero.
	/// </summary>
	private void FadeoutOtherMoveMapModel(MapObject obj)
	{
		if (obj.Model != null && this._moveMapData._otherStageFadeoutAnimTime > 0f)
		{
			float t = (float)_timer.GetTime() / this._moveMapData._otherStageFadeoutAnimTime;
			float alpha = this._moveMapData._otherStageFadeoutAnimCurve.Evaluate(t);
			alpha = Mathf.Clamp01(alpha);
			if (!obj.Model.IsAlpha)
			{
				obj.Model.EnableAlphaMaterial();
			}
			obj.SetWallAlpha(alpha);
		}
	}
	
	private void FadeinOtherMoveMapModel(MapObject obj)
	{
		if (obj.Model != null && this._moveMapData._otherStageFadeinAnimTime > 0f)
		{
			// The fade-in starts at _nextMapDisplayTime; before then t is negative and clamps to
			// 0. Example: display time 10, fade time 20 and count 20 give t 0.5.
			float tTotal = (float)_timer.GetTime() - this._moveMapData._nextMapDisplayTime;
			float t = tTotal / this._moveMapData._otherStageFadeinAnimTime;
			t = Mathf.Clamp01(t);
			float alpha = this._moveMapData._otherStageFadeinAnimCurve.Evaluate(t);
			alpha = Mathf.Clamp01(alpha);
			if (!obj.Model.IsAlpha)
			{
				obj.Model.EnableAlphaMaterial();
			}
			obj.SetWallAlpha(alpha);
		}
	}
	
	/// <summary>
	/// Slides the loaded maps along z for the default other-floor move. Each map's offset diff from
	/// the new index sets its start and end depth.
	/// </summary>
	private void UpdateMoveOtherMapDefault(bool isComplete)
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag flag = mf.GetMapChangeFlag();
		int mapNum = mf.GetMapObjectNum();
		int mapIndex = mf.GetMapIndex();
		int prevJunpDiff = GameFramework.Instance.GetRequestedChangeMapDiff();
		float time = this._timer.GetTime();
		if (flag == GameFramework.ChangeMapFlag.OTHER_FLOOR)
		{
			for (int i = 0; i < mapNum; i++)
			{
				MapObject mapObj = mf.GetMapObject(i);
				if (mapObj != null && mapObj.Model != null)
				{
					Vector3 pos = mapObj.Pos;
					int diff = i - mapIndex;
					// Wrap-around: when a forward jump lands on index 0, or a backward jump on the
					// last index, every other map gets diff = -jump. Example: with 3 maps and a
					// jump of +1 from 2 to 0, map 2 would get diff 2 but gets -1.
					if (prevJunpDiff > 0)
					{
						if (diff != 0 && mapIndex == 0)
						{
							diff = -prevJunpDiff;
						}
					}
					else if (diff != 0 && mapIndex == mapNum - 1)
					{
						diff = -prevJunpDiff;
					}
					// Until _nextMapDisplayTime the new map is parked at z -200 instead of
					// following the slide.
					if (diff == 0 && time < this._moveMapData._nextMapDisplayTime)
					{
						pos.z = -200f;
					}
					else
					{
						// Each map moves one _mapDistance toward lower z. Example: with distance
						// 100, the new map (diff 0) goes from 100 to 0 and the previous map (diff
						// -1) from 0 to -100; curve 1 drives the new map and curve 2 the others.
						float zFrom = this._moveMapData._mapDistance * (float)(diff + 1);
						float zTo = this._moveMapData._mapDistance * (float)diff;
						float t = Mathf.Clamp01(time / (float)_moveMapTimeMax);
						float factor = (diff != 0) ? this._moveMapData._otherStageMapTransAnimCurve2.Evaluate(t) : this._moveMapData._otherStageMapTransAnimCurve1.Evaluate(t);
						if (isComplete)
						{
							pos.z = zTo;
						}
						else
						{
							pos.z = zFrom + (zTo - zFrom) * factor;
						}
					}
					mapObj.Pos = pos;
					mapObj.PosWithVib = pos;
					// The new map fades in while every other map fades out.
					if (diff == 0)
					{
						FadeinOtherMoveMapModel(mapObj);
					}
					else
					{
						FadeoutOtherMoveMapModel(mapObj);
					}
				}
			}
		}
		else
		{
			for (int j = 0; j < mapNum; j++)
			{
				MapObject mapObj2 = mf.GetMapObject(j);
				if (mapObj2 != null && mapObj2.Model != null)
				{
					Vector3 pos2 = mapObj2.Pos;
					int diff2 = j - mapIndex;
					if (prevJunpDiff > 0)
					{
						if (diff2 != 0 && mapIndex == 0)
						{
							diff2 = -prevJunpDiff;
						}
					}
					else if (diff2 != 0 && mapIndex == mapNum - 1)
					{
						diff2 = -prevJunpDiff;
					}
					// The reverse direction mirrors the depths, so diff 0 goes from -distance to
					// 0. The curves are swapped: reverse curve 2 drives the new map and reverse
					// curve 1 the others.
					float zFrom2 = this._moveMapData._mapDistance * (float)(-diff2 - 1);
					float zTo2 = this._moveMapData._mapDistance * (float)(-diff2);
					float t2 = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
					float factor2 = (diff2 != 0) ? this._moveMapData._otherStageRevMapTransAnimCurve1.Evaluate(t2) : this._moveMapData._otherStageRevMapTransAnimCurve2.Evaluate(t2);
					if (isComplete)
					{
						pos2.z = zTo2;
					}
					else
					{
						pos2.z = zFrom2 + (zTo2 - zFrom2) * factor2;
						// Once the incoming map passes the camera's depth (slant-adjusted when the
						// camera applies slant), the map one index below it moves with all its
						// children to the BrokenMaze layer; the layer check keeps this to one
						// change.
						if (diff2 == 0 && j > 0)
						{
							CameraPOV cameraPov = SingletonMonoBehaviour<CameraManager>.Instance.GetPOV().RawPOV;
							Vector3 camPos = cameraPov.localPosition;
							if (SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCamera().IsApplySlantParam())
							{
								camPos = GameFramework.Instance.CalcSlantPos(cameraPov.localPosition);
							}
							if (pos2.z > camPos.z)
							{
								MapObject prevMapObj = mf.GetMapObject(j - 1);
								int brokenLayer = LayerMask.NameToLayer("BrokenMaze");
								if (prevMapObj.Model.gameObject.layer != brokenLayer)
								{
									ChangeLayer(prevMapObj.Model.gameObject.transform, brokenLayer);
								}
							}
						}
					}
					mapObj2.Pos = pos2;
					mapObj2.PosWithVib = pos2;
				}
			}
		}
	}
	
	/// <summary>
	/// Slides maps along x for left-right moves. The x step per map is _mapDistance, negated for
	/// reverse moves, and each map goes from step × (diff+1) to step × diff.
	/// </summary>
	private void UpdateMoveOtherMapLR(bool isComplete)
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag flag = mf.GetMapChangeFlag();
		int mapNum = mf.GetMapObjectNum();
		int mapIndex = mf.GetMapIndex();
		int prevJunpDiff = GameFramework.Instance.GetRequestedChangeMapDiff();
		float xBase = this._moveMapData._mapDistance;
		bool doneBefore = true;
		if (flag == GameFramework.ChangeMapFlag.OTHER_FLOOR)
		{
			if (xBase > 0f)
			{
				doneBefore = false;
			}
		}
		else
		{
			if (xBase < 0f)
			{
				doneBefore = false;
			}
			xBase = -xBase;
		}
		// doneBefore is true when the effective step is zero or negative, that is, when maps slide
		// toward +x. It only chooses the forward curve pair over the reverse pair, since the
		// position formula is the same in both branches. Example: forward with distance -50 moves
		// the new map from -50 to 0.
		if (doneBefore)
		{
			for (int i = 0; i < mapNum; i++)
			{
				MapObject mapObj = mf.GetMapObject(i);
				if (mapObj != null && mapObj.Model != null)
				{
					Vector3 pos = mapObj.Pos;
					int diff = i - mapIndex;
					if (prevJunpDiff > 0)
					{
						if (diff != 0 && mapIndex == 0)
						{
							diff = -prevJunpDiff;
						}
					}
					else if (diff != 0 && mapIndex == mapNum - 1)
					{
						diff = -prevJunpDiff;
					}
					float xFrom = xBase * (float)(diff + 1);
					float xTo = xBase * (float)diff;
					float t = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
					float factor = (diff != 0) ? this._moveMapData._otherStageMapTransAnimCurve2.Evaluate(t) : this._moveMapData._otherStageMapTransAnimCurve1.Evaluate(t);
					if (isComplete)
					{
						pos.x = xTo;
					}
					else
					{
						pos.x = xFrom + (xTo - xFrom) * factor;
					}
					mapObj.Pos = pos;
					mapObj.PosWithVib = pos;
				}
			}
		}
		else
		{
			for (int j = 0; j < mapNum; j++)
			{
				MapObject mapObj2 = mf.GetMapObject(j);
				if (mapObj2 != null && mapObj2.Model != null)
				{
					Vector3 pos2 = mapObj2.Pos;
					int diff2 = j - mapIndex;
					if (prevJunpDiff > 0)
					{
						if (diff2 != 0 && mapIndex == 0)
						{
							diff2 = -prevJunpDiff;
						}
					}
					else if (diff2 != 0 && mapIndex == mapNum - 1)
					{
						diff2 = -prevJunpDiff;
					}
					float xFrom2 = xBase * (float)(diff2 + 1);
					float xTo2 = xBase * (float)diff2;
					float t2 = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
					float factor2 = (diff2 != 0) ? this._moveMapData._otherStageRevMapTransAnimCurve1.Evaluate(t2) : this._moveMapData._otherStageRevMapTransAnimCurve2.Evaluate(t2);
					if (isComplete)
					{
						pos2.x = xTo2;
					}
					else
					{
						pos2.x = xFrom2 + (xTo2 - xFrom2) * factor2;
					}
					mapObj2.Pos = pos2;
					mapObj2.PosWithVib = pos2;
				}
			}
		}
	}
	
	/// <summary>
	/// The same slide on y for up-down moves; the step is _mapDistance, negated for reverse moves.
	/// </summary>
	private void UpdateMoveOtherMapUD(bool isComplete)
	{
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag flag = mf.GetMapChangeFlag();
		int mapNum = mf.GetMapObjectNum();
		int mapIndex = mf.GetMapIndex();
		int prevJunpDiff = GameFramework.Instance.GetRequestedChangeMapDiff();
		float yBase = this._moveMapData._mapDistance;
		// Here doneBefore is false exactly when _mapDistance is negative, whatever the flag; the
		// flag only flips the step's sign. Example: reverse with distance 40 keeps doneBefore true
		// and slides the new map from -40 to 0 with the forward curves.
		bool doneBefore = true;
		if (flag == GameFramework.ChangeMapFlag.OTHER_FLOOR)
		{
			if (yBase < 0f)
			{
				doneBefore = false;
			}
		}
		else
		{
			if (yBase < 0f)
			{
				doneBefore = false;
			}
			yBase = -yBase;
		}
		if (doneBefore)
		{
			for (int i = 0; i < mapNum; i++)
			{
				MapObject mapObj = mf.GetMapObject(i);
				if (mapObj != null && mapObj.Model != null)
				{
					Vector3 pos = mapObj.Pos;
					int diff = i - mapIndex;
					if (prevJunpDiff > 0)
					{
						if (diff != 0 && mapIndex == 0)
						{
							diff = -prevJunpDiff;
						}
					}
					else if (diff != 0 && mapIndex == mapNum - 1)
					{
						diff = -prevJunpDiff;
					}
					float yFrom = yBase * (float)(diff + 1);
					float yTo = yBase * (float)diff;
					float t = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
					float factor = (diff != 0) ? this._moveMapData._otherStageMapTransAnimCurve2.Evaluate(t) : this._moveMapData._otherStageMapTransAnimCurve1.Evaluate(t);
					if (isComplete)
					{
						pos.y = yTo;
					}
					else
					{
						pos.y = yFrom + (yTo - yFrom) * factor;
					}
					mapObj.Pos = pos;
					mapObj.PosWithVib = pos;
				}
			}
		}
		else
		{
			for (int j = 0; j < mapNum; j++)
			{
				MapObject mapObj2 = mf.GetMapObject(j);
				if (mapObj2 != null && mapObj2.Model != null)
				{
					Vector3 pos2 = mapObj2.Pos;
					int diff2 = j - mapIndex;
					if (prevJunpDiff > 0)
					{
						if (diff2 != 0 && mapIndex == 0)
						{
							diff2 = -prevJunpDiff;
						}
					}
					else if (diff2 != 0 && mapIndex == mapNum - 1)
					{
						diff2 = -prevJunpDiff;
					}
					float yFrom2 = yBase * (float)(diff2 + 1);
					float yTo2 = yBase * (float)diff2;
					float t2 = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
					float factor2 = (diff2 != 0) ? this._moveMapData._otherStageRevMapTransAnimCurve1.Evaluate(t2) : this._moveMapData._otherStageRevMapTransAnimCurve2.Evaluate(t2);
					if (isComplete)
					{
						pos2.y = yTo2;
					}
					else
					{
						pos2.y = yFrom2 + (yTo2 - yFrom2) * factor2;
					}
					mapObj2.Pos = pos2;
					mapObj2.PosWithVib = pos2;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the layer on the transform's object and then, depth first, on every descendant; a null
	/// transform is ignored.
	/// </summary>
	private void ChangeLayer(Transform trans, int layer)
	{
		if (trans == null)
		{
			return;
		}
		trans.gameObject.layer = layer;
		int childs = trans.childCount;
		for (int i = 0; i < childs; i++)
		{
			Transform child = trans.GetChild(i);
			this.ChangeLayer(child, layer);
		}
	}
	
	/// <summary>
	/// Same-floor fade-out driven by the shared timer; t is left unclamped, and only the curve
	/// output is clamped to 0–1.
	/// </summary>
	private void FadeoutMapModel(MapObject obj)
	{
		if (obj.Model != null)
		{
			AnimationSettingParam animSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
			float t = (float)_timer.GetTime() / animSettingParam._sameStageFadeoutAnimTime;
			float alpha = animSettingParam._sameStageFadeoutAnimCurve.Evaluate(t);
			alpha = Mathf.Clamp01(alpha);
			if (!obj.Model.IsAlpha)
			{
				obj.Model.EnableAlphaMaterial();
			}
			obj.SetWallAlpha(alpha);
		}
	}
	
	/// <summary>
	/// Fades the new map in over _sameStageFadeinAnimTime counts from the start of the move; only
	/// the curve output is clamped.
	/// </summary>
	private void FadeinMapModel(MapObject obj)
	{
		if (obj.Model != null)
		{
			AnimationSettingParam animSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
			float t = (float)_timer.GetTime() / animSettingParam._sameStageFadeinAnimTime;
			float alpha = animSettingParam._sameStageFadeinAnimCurve.Evaluate(t);
			alpha = Mathf.Clamp01(alpha);
			if (!obj.Model.IsAlpha)
			{
				obj.Model.EnableAlphaMaterial();
			}
			obj.SetWallAlpha(alpha);
		}
	}
	
	private void UpdateMoveSameMapDefault(bool isComplete)
	{
		AnimationSettingParam animSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
		MapFramework mf = GameFramework.Instance.GetMapFramework();
		GameFramework.ChangeMapFlag flag = mf.GetMapChangeFlag();
		int prevJunpDiff = GameFramework.Instance.GetRequestedChangeMapDiff();
		int mapIndex = mf.GetMapIndex();
		int prevMapIndex = mapIndex - prevJunpDiff;
		// On the first move frame the previous map starts its own timed fade-out through
		// SetFadeOut, so it is not faded frame by frame here.
		if (this._timer.GetTime() == 0)
		{
			MapObject mapObj = mf.GetMapObject(prevMapIndex);
			if (mapObj != null)
			{
				mapObj.SetFadeOut(animSettingParam._sameStageFadeoutAnimTime, animSettingParam._sameStageFadeoutAnimCurve, true);
			}
		}
		// A SAME_FLOOR move brings the new map from z = _sameMapDistance to 0; otherwise it comes
		// from -_sameMapDistance. Example: distance 30 and curve factor 0.25 give z 22.5, or -22.5
		// for the other flag; completion snaps to 0.
		if (flag == GameFramework.ChangeMapFlag.SAME_FLOOR)
		{
			MapObject mapObj2 = mf.GetMapObject(mapIndex);
			if (mapObj2 != null)
			{
				this.FadeinMapModel(mapObj2);
				Vector3 pos = mapObj2.Pos;
				float t = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
				float factor = animSettingParam._sameStageMapTransAnimCurve1.Evaluate(t);
				factor = Mathf.Clamp01(factor);
				if (isComplete)
				{
					pos.z = 0f;
				}
				else
				{
					pos.z = animSettingParam._sameMapDistance - animSettingParam._sameMapDistance * factor;
				}
				mapObj2.Pos = pos;
				// Bloom threshold and intensity follow their own curves over the same 0–1
				// progress, but only when bloom is present and enabled.
				if (this._bloom != null && this._bloom.enabled)
				{
					float threshold = animSettingParam._sameStageThresholdAnimCurve.Evaluate(t);
					this._bloom.bloomThreshold = threshold;
					float intensity = animSettingParam._sameStageIntensityAnimCurve.Evaluate(t);
					this._bloom.bloomIntensity = intensity;
				}
			}
		}
		else
		{
			MapObject mapObj3 = mf.GetMapObject(mapIndex);
			if (mapObj3 != null && mapObj3.Model != null)
			{
				this.FadeinMapModel(mapObj3);
				Vector3 pos2 = mapObj3.Pos;
				float t2 = Mathf.Clamp01((float)_timer.GetTime() / (float)_moveMapTimeMax);
				float factor2 = animSettingParam._sameStageRevMapTransAnimCurve2.Evaluate(t2);
				factor2 = Mathf.Clamp01(factor2);
				if (isComplete)
				{
					pos2.z = 0f;
				}
				else
				{
					pos2.z = -animSettingParam._sameMapDistance + animSettingParam._sameMapDistance * factor2;
				}
				mapObj3.Pos = pos2;
			}
		}
	}
	
	protected virtual void OnGameOver()
	{
		// Game over reuses _timer as a 300-count countdown and prepares the completion flags that
		// UpdateGameover waits for.
		this._timer.InitCountDown(300, true);
		if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			this._isEndResult = false;
			this._fireworksMode = StateGamePlaying.FireworksMode.NONE;
			DisplayGame.Controll displayGame = GameFramework.Instance.GetHudControll();
			if (displayGame != null)
			{
				// The last argument is true unless the game result is FAILED. The first callback
				// marks the result display as finished, and the second starts the fireworks.
				displayGame.StartScoreAttackResult(delegate
				{
					this._isEndResult = true;
				}, delegate
				{
					this._fireworksMode = StateGamePlaying.FireworksMode.SHOT;
				}, this._gameFramework.GetGameResult() != GameFramework.GameResult.FAILED);
			}
		}
		else
		{
            if (Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.NONE || Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.ADV_DEMO)
            {
                GameFramework.Instance.DisplayButtonGuideOK();
            }
			// Outside score attack there is no result display, so an out-game event is sent and
			// _isEndResult is set at once.
			ModeManager.SEventParam outgameParam = default(ModeManager.SEventParam);
			outgameParam.type = ModeManager.EventType.OutGame;
			outgameParam.outgameMessage = UI.OutGameMessage.HIDDEN_MISSION;
			SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref outgameParam);
			this._isEndResult = true;
		}
	}
	/// <summary>
	/// Takes one branch per frame, in priority order: finished, retry delay, retry input, normal
	/// completion, fireworks start, fireworks dismissal, then adventure dismissal.
	/// </summary>
	protected virtual void UpdateGameover()
	{
		if (this._isNotifyComplete)
		{
			return;
		}
		if (this._isRetrySoon)
		{
			this._soundTime.Update(1);
			if (this._soundTime.IsStop())
			{
				// Marks the retry as in progress before reporting completion.
				this._gameFramework.SetRetryPhase(GameFramework.RetryPhase.RETRY_WORKING);
				this._gameFramework.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
				this._isNotifyComplete = true;
			}
		}
		else if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode() && this._gameFramework.GetRetryPhase() == GameFramework.RetryPhase.ENABLE_RETRY && Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.RU))
		{
			// A retry needs a live (non-replay) game, the framework in ENABLE_RETRY and the RU
			// trigger; it plays the credit sound and then waits 30 counts.
			GameFramework.Instance.EraseButtonGuide();
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			DisplayGame.Controll displayGame = GameFramework.Instance.GetHudControll();
			if (displayGame != null)
			{
				displayGame.InGameRetry();
			}
			this._soundTime.InitCountDown(30, true);
			this._isRetrySoon = true;
		}
		else if (this._isEndResult && this._isEndAnimationEndNotify && this._blinkStat == StateGamePlaying.BlinkStat.NONE)
		{
			// This check comes before the fireworks branches, so once both flags are set and no
			// blink is running, game over completes without waiting for a button.
			this._isEndResult = false;
			this._isEndAnimationEndNotify = false;
			this._gameFramework.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
			this._isNotifyComplete = true;
		}
		else if (this._fireworksMode == StateGamePlaying.FireworksMode.SHOT)
		{
			// Sent once, because the mode moves to WORKING on the same frame.
			this._gameFramework.Notify(GameFramework.NotifyLabel.GAMEOVER_FIREWORKS);
			this._fireworksMode = StateGamePlaying.FireworksMode.WORKING;
		}
		else if (this._fireworksMode == StateGamePlaying.FireworksMode.WORKING)
		{
			switch (this._blinkStat)
			{
			case StateGamePlaying.BlinkStat.NONE:
			{
				bool isBlink = false;
				// OK stops the fireworks and starts the button-guide blink coroutine; completion
				// is reported after the blink ends.
				if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK))
				{
					isBlink = true;
				}
				if (isBlink)
				{
					DisplayGame.Controll displayGame2 = this._gameFramework.GetHudControll();
					if (displayGame2 != null)
					{
						displayGame2.StopFireworks();
					}
					this._blinkStat = StateGamePlaying.BlinkStat.BLINKING;
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
					SingletonMonoBehaviour<UI.UIUtility>.Instance.StartCoroutine(GameFramework.Instance.BlinkButtonGuideOK());
				}
				break;
			}
			case StateGamePlaying.BlinkStat.BLINKING:
				if (!GameFramework.Instance.IsButtonBlink)
				{
					this._gameFramework.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
					this._isNotifyComplete = true;
					this._blinkStat = StateGamePlaying.BlinkStat.END;
				}
				break;
			case StateGamePlaying.BlinkStat.END:
				break;
			}
		}
		else if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			switch (this._blinkStat)
			{
			case StateGamePlaying.BlinkStat.NONE:
			{
				bool isBlink2 = false;
				// In replay mode only the demo cancel button starts the blink; otherwise OK does.
				if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
				{
					if (GameFramework.Instance.IsPressedDemoReplayCancelButton())
					{
						isBlink2 = true;
					}
				}
				else if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK))
				{
					isBlink2 = true;
				}
				if (isBlink2)
				{
					this._blinkStat = StateGamePlaying.BlinkStat.BLINKING;
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
					SingletonMonoBehaviour<UI.UIUtility>.Instance.StartCoroutine(GameFramework.Instance.BlinkButtonGuideOK());
				}
				break;
			}
			case StateGamePlaying.BlinkStat.BLINKING:
				if (!GameFramework.Instance.IsButtonBlink)
				{
					DisplayGame.Controll displayGame3 = this._gameFramework.GetHudControll();
					if (displayGame3 != null)
					{
						// Hides the end notice before reporting completion.
						displayGame3.HideEndNotify();
					}
					this._gameFramework.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
					this._isNotifyComplete = true;
					this._blinkStat = StateGamePlaying.BlinkStat.END;
				}
				break;
			case StateGamePlaying.BlinkStat.END:
				break;
			}
		}
	}
	
	/// <summary>
	/// Binds a phase to its handlers: _onFunc runs once on entry, _updateFunc on each Update and
	/// _preUpdateFunc on each PreUpdate; null handlers are skipped.
	/// </summary>
	protected class PhaseParam
	{
		public StateGamePlaying.Phase _phase;

		public StateGamePlaying.ProcessFunc _updateFunc;

		public StateGamePlaying.ProcessFunc _onFunc;

		public StateGamePlaying.ProcessFunc _preUpdateFunc;

		public PhaseParam(StateGamePlaying.Phase phase, StateGamePlaying.ProcessFunc updateFunc, StateGamePlaying.ProcessFunc onFunc, StateGamePlaying.ProcessFunc preUpdateFunc = null)
		{
			this._phase = phase;
			this._updateFunc = updateFunc;
			this._onFunc = onFunc;
			this._preUpdateFunc = preUpdateFunc;
		}
	}

	/// <summary>
	/// Progress of the OK-button blink during game over; END blocks further input.
	/// </summary>
	private enum BlinkStat
	{
		NONE,
		BLINKING,
		END
	}

	protected enum FireworksMode
	{
		NONE,
		SHOT,
		WORKING
	}

	public enum NotifyLabel
	{
		MOVE_MAP,
		GAME_END,
		END_NOTIFY_ANIMATION
	}

	public enum Phase
	{
		/// <summary>
		/// NONE marks "no pending phase" for _nextPhase and must stay the first member, because
		/// that field relies on its default value.
		/// </summary>
		NONE,
		INIT,
		READY,
		PLAYING,
		MOVE_MAP,
		GAMEOVER,
		END
	}

	protected delegate void ProcessFunc();

	/// <summary>
	/// isComplete is true on the final frame, when handlers snap to their end positions.
	/// </summary>
	protected delegate void ProcessMoveMapFunc(bool isComplete);
}
