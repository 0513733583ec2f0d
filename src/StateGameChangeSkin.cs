/*
 * Applies queued appearance changes during a game, one step per frame: maze, background,
 * character, boss, tunnel, sound effects, BGM and camera slant. Update takes the head of the game
 * mode setting's last-action list, expands it into one or more ChangeSkinParam entries, and passes
 * the head entry to its per-type updater until that updater reports completion. All multi-step
 * updaters share the single _phase field, which Update resets to INIT between entries, so only the
 * head entry is ever in progress. When nothing is left to do, or a quit request is seen after an
 * entry completes, SKIN_CHANGE_COMPLETE is sent to the game framework.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateGameChangeSkin : StateGameBase
{
	/// <summary>
	/// Kind of a single change entry; Update dispatches on it to pick the updater. NONE has no
	/// updater, so an entry of that kind counts as finished on its first call.
	/// </summary>
	public enum ChangeSkinType
	{
		NONE = 0,
		MAZE_SKIN_ID,
		MAZE_COLOR_IDX,
		BG_SKIN_ID,
		CHARA_SKIN_ID,
		BOSS_SKIN_ID,
		SLANT_TYPE_ID,
		BGM_ID,
		SE_ID,
		TUNNEL_SKIN_ID,
	}

	/// <summary>
	/// One pending change: its kind and the id or index handed to the matching updater.
	/// </summary>
	public class ChangeSkinParam
	{
		public ChangeSkinType _type;
		public int _id;

		public ChangeSkinParam(ChangeSkinType type, int id)
		{
			_type = type;
			_id = id;
		}
	}

	/// <summary>
	/// Steps shared by the multi-step updaters. Each updater uses only the subset it needs, moves
	/// one step per Update call and reports completion on the call made in END.
	/// </summary>
	private enum Phase
	{
		INIT = 0,

		BEGIN_RELEASE,
		PRE_WAIT_RELEASE,
		WAIT_RELEASE,

		BEGIN_LOAD1,
		WAIT_LOAD1,
		BEGIN_LOAD2,
		WAIT_LOAD2,

		BEGIN_CREATE,
		WAIT_LOAD3,

		QUIT,

		END,
	}

	/// <summary>
	/// Progress of the head entry in _changeSkinList; reset to INIT whenever an entry finishes, so
	/// the next entry starts from the beginning.
	/// </summary>
	private Phase	_phase;

	/// <summary>
	/// Entries expanded from the head action; index 0 is the one being applied, and the head action
	/// is removed only once this list has been emptied.
	/// </summary>
	private List<ChangeSkinParam> _changeSkinList;

	/// <summary>
	/// Set once a quit request has been honoured; Update then returns at once on every later call.
	/// </summary>
	private bool _isCompleteQuit;

	public StateGameChangeSkin()
	{
		_changeSkinList = new List<ChangeSkinParam>();
	}

	~StateGameChangeSkin()
	{
	}

	public override void Init()
	{
	}

	public override void Update()
	{
		if(_isCompleteQuit)
		{
			return;
		}

		// The list is read again every frame; Update works on its first element and clears the
		// whole list on quit.
		List<Property.GameModeSettingParamBase.ActionParam> actionList = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetLastActionList();

		if(_phase == Phase.INIT)
		{
			// With no pending action and no half-applied entries there is nothing to change, so
			// completion is reported; this repeats on each Update while idle.
			if(actionList == null || actionList.Count == 0)
			{
				if(_changeSkinList.Count == 0)
				{
					OnCompleteAll();
					return;
				}
			}
		}

		// Expansion happens only between entries and not after a quit request, so a quit leaves
		// this list empty and the completion branch below drops the head action.
		if(!_isRequestQuit && _phase == Phase.INIT && _changeSkinList.Count == 0)
		{
			SetNewChangeSkinParam(actionList[0]);
		}

		// Starts true so that an action that expanded into no entries counts as finished and is
		// dropped on this frame.
		bool isCompleteNow = true;
		if(_changeSkinList.Count > 0)
		{
			// Only the head entry advances. For example, a maze table action queued as
			// [MAZE_COLOR_IDX, MAZE_SKIN_ID] sets the color index on one frame, then takes at
			// least eleven more calls to step the maze skin from INIT to END.
			ChangeSkinParam cur = _changeSkinList[0];
			switch(cur._type)
			{
			case ChangeSkinType.MAZE_SKIN_ID:
				isCompleteNow = UpdateMazeSkin(cur._id);
				break;
			case ChangeSkinType.MAZE_COLOR_IDX:
				isCompleteNow = UpdateMazeColorIdx(cur._id);
				break;
			case ChangeSkinType.BG_SKIN_ID:
				isCompleteNow = UpdateBgSkin(cur._id);
				break;
			case ChangeSkinType.CHARA_SKIN_ID:
				isCompleteNow = UpdateCharaSkin(cur._id);
				break;
			case ChangeSkinType.BOSS_SKIN_ID:
				isCompleteNow = UpdateBossSkin(cur._id);
				break;
			case ChangeSkinType.SLANT_TYPE_ID:
				isCompleteNow = UpdateSlantType(cur._id);
				break;
			case ChangeSkinType.BGM_ID:
				isCompleteNow = UpdateBgm(cur._id);
				break;
			case ChangeSkinType.SE_ID:
				isCompleteNow = UpdateSe(cur._id);
				break;
			case ChangeSkinType.TUNNEL_SKIN_ID:
				isCompleteNow = UpdateTunnelSkin(cur._id);
				break;
			}
		}

		if(isCompleteNow)
		{
			// The list is empty here when a quit request kept the head action from being expanded.
			if(_changeSkinList.Count > 0)
				_changeSkinList.RemoveAt(0);
			// The head action is removed only after its last expanded entry finishes, so it is
			// never expanded twice and the next action does not start early.
			if(_changeSkinList.Count == 0)
			{
				actionList.RemoveAt(0);
			}

			_phase = Phase.INIT;

			// A quit request is checked only at an entry boundary, so a skin load already under
			// way finishes before both queues are cleared and completion is reported.
			if(_isRequestQuit)
			{
				_changeSkinList.Clear();
				actionList.Clear();

				_phase = Phase.QUIT;
				_isCompleteQuit = true;
				OnCompleteAll();
			}
		}
	}
	
	public override void Term()
	{
	}

	public override bool IsCompleteQuit()
	{
		return _isCompleteQuit;
	}

	/// <summary>
	/// Turns one action into change entries. An id of -1 selects the course's default. Table-based
	/// actions look up their tuning table row to get the real skin ids. A maze row yields its color
	/// index entry ahead of its skin entry, and a background row yields background then tunnel.
	/// Action kinds without a case add nothing.
	/// </summary>
	private void SetNewChangeSkinParam(Property.GameModeSettingParamBase.ActionParam lastAction)
	{
		int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
		GameTuningParam tp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
		GameTuningParamCource cp = tp.GetTuningParamCource(courceId);

		switch(lastAction._action)
		{
		case Property.GameModeSettingParamBase.LastAction.CHARA_SKIN_TABLE_ID:
			{
				int charaSkinTableId = lastAction._id == -1 ? cp.defCharaSkinTableId : lastAction._id;
				GameTuningParamCharaSkin tableData = tp.GetTuningParamCharaSkin(charaSkinTableId);

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.CHARA_SKIN_ID, tableData.charaSkinId));
			}
			break;
		case Property.GameModeSettingParamBase.LastAction.MAZE_SKIN_TABLE_ID:
			{
				int mazeSkintableId = lastAction._id == -1 ? cp.defMazeSkinTableId : lastAction._id;
				GameTuningParamMazeSkin tableData = tp.GetTuningParamMazeSkin(mazeSkintableId);

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.MAZE_COLOR_IDX, tableData.mazeColorIdx));
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.MAZE_SKIN_ID, tableData.mazeSkinId));
			}
			break;
		case Property.GameModeSettingParamBase.LastAction.BG_SKIN_TABLE_ID:
			{
				int bgSkintableId = lastAction._id == -1 ? cp.defBGSkinTableId : lastAction._id;
				GameTuningParamBGSkin tableData = tp.GetTuningParamBGSkin(bgSkintableId);

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.BG_SKIN_ID, tableData.bgSkinId));
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.TUNNEL_SKIN_ID, tableData.tunnelSkinId));
			}
			break;
		case Property.GameModeSettingParamBase.LastAction.BOSS_SKIN_ID:
			{
				int bossSkinId = lastAction._id == -1 ? cp.defBossSkinId : lastAction._id;

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.BOSS_SKIN_ID, bossSkinId));
			}
			break;
		case Property.GameModeSettingParamBase.LastAction.SLANT_TYPE_ID:
			{
				// The slant default comes from the course's camera default.
				int slantTypeId = lastAction._id == -1 ? cp.defCameraId : lastAction._id;

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.SLANT_TYPE_ID, slantTypeId));
			}
			break;
		case Property.GameModeSettingParamBase.LastAction.BGM_ID:
			{
				int bgmId = lastAction._id == -1 ? cp.defBGMId : lastAction._id;
				GameTuningParamBgm tableData = tp.GetTuningParamBgm(bgmId);
				// The BGM table row picks the final id from the course's BGM length type,
				// replacing the table id.
				bgmId = tableData.GetBgmId(cp.GetBgmLengthType());

				// 変更リストに追加
				_changeSkinList.Add(new ChangeSkinParam(ChangeSkinType.BGM_ID, bgmId));
			}
			break;
		}

		// The action is written to save data only outside replay mode. The raw action id is
		// stored, so -1 is saved as -1 rather than as the resolved default.
		if(!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
		{
			SetSaveProperty(lastAction);
		}
	}

	/// <summary>
	/// Writes the action id into the current course's record: the score-attack record in
	/// SCORE_ATTACK mode and the other record in any other mode. A missing record, or an action
	/// kind without a case, leaves the save data unchanged.
	/// </summary>
	private void SetSaveProperty(Property.GameModeSettingParamBase.ActionParam lastAction)
	{
		int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
		if(Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			GameRecords.SAParam sp = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(courceId);
			if(sp != null)
			{
				switch(lastAction._action)
				{
				case Property.GameModeSettingParamBase.LastAction.CHARA_SKIN_TABLE_ID:
					sp.CharaSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.MAZE_SKIN_TABLE_ID:
					sp.MazeSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BG_SKIN_TABLE_ID:
					sp.BgSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BOSS_SKIN_ID:
					sp.BossSkintableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.SLANT_TYPE_ID:
					sp.SlantTypeId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BGM_ID:
					sp.BgmId = lastAction._id;
					break;
				}
			}
		}
		else
		{
			GameRecords.AdvParam ap = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().GetAdvParam(courceId);
			if(ap != null)
			{
				switch(lastAction._action)
				{
				case Property.GameModeSettingParamBase.LastAction.CHARA_SKIN_TABLE_ID:
					ap.CharaSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.MAZE_SKIN_TABLE_ID:
					ap.MazeSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BG_SKIN_TABLE_ID:
					ap.BgSkinTableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BOSS_SKIN_ID:
					ap.BossSkintableId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.SLANT_TYPE_ID:
					ap.SlantTypeId = lastAction._id;
					break;
				case Property.GameModeSettingParamBase.LastAction.BGM_ID:
					ap.BgmId = lastAction._id;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the maze. It unregisters and unloads the current map skin and waits for the unload
	/// to finish. It then loads the map skin and the map-dependent in-game UI skin, and creates the
	/// sound gimmick. Finally it stores the id, sets up map 0 and the game light, and finishes once
	/// that map's model reports done.
	/// </summary>
	private bool UpdateMazeSkin(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_Maze);

				_phase = Phase.BEGIN_RELEASE;
			}
			break;
		case Phase.BEGIN_RELEASE:
			Singleton<MapModelManager>.Instance.UnregisterAll();

			_phase = Phase.PRE_WAIT_RELEASE;
			break;
		case Phase.PRE_WAIT_RELEASE:
			// マップモデルの開放
			Singleton<MapModelManager>.Instance.UnloadMapSkin();

			_phase = Phase.WAIT_RELEASE;
			break;
		case Phase.WAIT_RELEASE:
			if(Singleton<MapModelManager>.Instance.IsUnloadingMap())
			{
				break;
			}

			_phase = Phase.BEGIN_LOAD1;
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;
				// Ids at or beyond the table size fall back to entry 0; with a size of 4, id 6
				// loads entry 0. Every loader below uses the same fallback, while the setting
				// still stores the requested id.
				if(targetIdx >= AssetBundleSkinName.Map.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.Map.SkinTable[targetIdx];
				Singleton<MapModelManager>.Instance.LoadMapSkin(path);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			if(Singleton<MapModelManager>.Instance.IsLoadedMap())
			{
				_phase = Phase.BEGIN_LOAD2;
			}
			break;
		case Phase.BEGIN_LOAD2:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.UI_InGame_MapDependent.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.UI_InGame_MapDependent.SkinTable[targetIdx];
				DisplayGame.LoadMapSkin(SingletonMonoBehaviour<Framework>.Instance, path);
				_phase = Phase.WAIT_LOAD2;
			}
			break;
		case Phase.WAIT_LOAD2:
			if(DisplayGame.GetIsLoadedMapSkin())
			{
				Singleton<MapModelManager>.Instance.CreateSoundGimmick();
				_phase = Phase.BEGIN_CREATE;
			}
			break;
		case Phase.BEGIN_CREATE:
			// The new id is stored before map 0 is set up again.
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetMazeSkinId(newId);

			GameFramework.Instance.GetMapFramework().SetupModel(0);
			SingletonMonoBehaviour<LightManager>.Instance.SetupGameLight();
			_phase = Phase.WAIT_LOAD3;
			break;
		case Phase.WAIT_LOAD3:
			{
				MapObject map = GameFramework.Instance.GetMapFramework().GetMapObject(0);
				if(map.Model.IsDone)
				{
					_phase = Phase.END;
				}
			}
			break;
		case Phase.END:
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_Maze);
			isComplete = true;
			break;
		}
		return isComplete;
	}
	
	/// <summary>
	/// Changes the background by switching the skybox by name. It waits for a skybox controller,
	/// starts it, and then stores the id; nothing is released first.
	/// </summary>
	private bool UpdateBgSkin(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_BG);

				_phase = Phase.BEGIN_LOAD1;
			}
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.Skybox.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string skyboxName = AssetBundleSkinName.Skybox.SkinTable[targetIdx];
				SingletonMonoBehaviour<Framework>.Instance.SetSkyboxName(skyboxName, true);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			// Polls each frame until a skybox controller is available.
			if(SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController() != null)
			{
				SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController().Play(true);

				_phase = Phase.END;
			}
			break;
		case Phase.END:
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBgSkinId(newId);
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_BG);
			isComplete = true;
			break;
		}

		return isComplete;
	}
	
	/// <summary>
	/// Replaces the character skin. It tears down the character models, hides the current map's
	/// cookies, and unloads the old skin, waiting until the unload finishes. It then loads the
	/// character skin and its character-dependent UI skin. Last, it stores the id, rebuilds
	/// character models, effects and light, and remakes and shows the cookies.
	/// </summary>
	private bool UpdateCharaSkin(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_Chara);

				_phase = Phase.BEGIN_RELEASE;
			}
			break;
		case Phase.BEGIN_RELEASE:
			// プレイヤー、敵を削除する
			Singleton<CharacterModelManager>.Instance.UnregisterAll();
			((GameStateController)_parentController).GetGameFramework().ReleaseCharaModel();

			// 現在のマップのクッキー表示切る
			{
				MapObject map = ((GameStateController)_parentController).GetGameFramework().GetCurrentMapObj();
				// Either the map or its model may be null; hiding is then skipped, and the END
				// step applies the same guard before remaking the cookies.
				if(map != null && map.Model != null)
				{
					map.Model.SetVisibleAllCookie(false);
				}
			}

			_phase = Phase.PRE_WAIT_RELEASE;
			break;
		case Phase.PRE_WAIT_RELEASE:
			// キャラクターモデルの開放
			Singleton<CharacterModelManager>.Instance.UnloadSkin();
			
			_phase = Phase.WAIT_RELEASE;
			break;
		case Phase.WAIT_RELEASE:
			if(Singleton<CharacterModelManager>.Instance.IsUnloading())
			{
				break;
			}
			
			_phase = Phase.BEGIN_LOAD1;
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;

				if(targetIdx >= AssetBundleSkinName.Character.MaxSkinIndex)
				{
					targetIdx = 0;
				}

				string path = AssetBundleSkinName.Character.SkinTable[targetIdx];
				Singleton<CharacterModelManager>.Instance.LoadSkin(path);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			if(Singleton<CharacterModelManager>.Instance.IsLoaded())
			{
				_phase = Phase.BEGIN_LOAD2;
			}
			break;
		case Phase.BEGIN_LOAD2:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.UI_InGame_CharaDependent.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.UI_InGame_CharaDependent.SkinTable[targetIdx];
				DisplayGame.LoadCharaSkin(SingletonMonoBehaviour<Framework>.Instance, path);
				_phase = Phase.WAIT_LOAD2;
			}
			break;
		case Phase.WAIT_LOAD2:
			if(DisplayGame.GetIsLoadedCharaSkin())
			{
				_phase = Phase.END;
			}
			break;
		case Phase.END:
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetCharaSkinId(newId);

			// キャラモデル作成
			GameFramework.Instance.SetupCharaModel();
			GameFramework.Instance.SetupEffect();
			
			SingletonMonoBehaviour<LightManager>.Instance.SetupGameLight();
			
			// 現在のマップのクッキー表示する
			{
				MapObject map = ((GameStateController)_parentController).GetGameFramework().GetCurrentMapObj();
				if(map != null && map.Model != null)
				{
					map.Model.RemakeCookie();
					map.Model.SetVisibleAllCookie(true);
				}
			}

			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_Chara);
			isComplete = true;
			break;
		}

		return isComplete;
	}

	/// <summary>
	/// Replaces the boss skin: unregisters and releases boss models, unloads the old skin and
	/// waits, loads the new one, then stores the id. No boss model is rebuilt here.
	/// </summary>
	private bool UpdateBossSkin(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_Boss);
				
				_phase = Phase.BEGIN_RELEASE;
			}
			break;
		case Phase.BEGIN_RELEASE:
			Singleton<BossModelManager>.Instance.UnregisterAll();
			((GameStateController)_parentController).GetGameFramework().ReleaseBossModel();
			
			_phase = Phase.PRE_WAIT_RELEASE;
			break;
		case Phase.PRE_WAIT_RELEASE:
			// ボスモデルの開放
			Singleton<BossModelManager>.Instance.UnloadSkin();
			
			_phase = Phase.WAIT_RELEASE;
			break;
		case Phase.WAIT_RELEASE:
			if(Singleton<BossModelManager>.Instance.IsUnloading())
			{
				break;
			}
			
			_phase = Phase.BEGIN_LOAD1;
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.Boss.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.Boss.SkinTable[targetIdx];
				Singleton<BossModelManager>.Instance.LoadSkin(path);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			if(Singleton<BossModelManager>.Instance.IsLoaded())
			{
				_phase = Phase.END;
			}
			break;
		case Phase.END:
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBossSkinId(newId);
			
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_Boss);
			isComplete = true;
			break;
		}
		
		return isComplete;
	}

	/// <summary>
	/// Finishes in one call without touching _phase: the id is cast to a slant type, stored, and
	/// applied to the framework. UpdateBgm and UpdateMazeColorIdx likewise finish at once and only
	/// store their value.
	/// </summary>
	private bool UpdateSlantType(int newId)
	{
		GameFramework.SlantType nextSlant = (GameFramework.SlantType)newId;
		Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetSlantTypeId(nextSlant);
		
		// フレームワークに反映
		GameFramework.Instance.SetSlantType(nextSlant);

		return true;
	}

	/// <summary>
	/// Only stores the BGM id; nothing here starts playback.
	/// </summary>
	private bool UpdateBgm(int newId)
	{
		Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBgmId(newId);

		return true;
	}

	private bool UpdateMazeColorIdx(int newIdx)
	{
		Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetMazeColorIdx(newIdx);
		
		return true;
	}

	/// <summary>
	/// Swaps the sound effect skin: unloads the current one, loads the new one, waits until it
	/// reports loaded, then stores the id. PRE_WAIT_RELEASE is not used.
	/// </summary>
	private bool UpdateSe(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_SE);

				_phase = Phase.BEGIN_RELEASE;
			}
			break;
		case Phase.BEGIN_RELEASE:
			// SEの開放
			SingletonMonoBehaviour<SoundManager>.Instance.UnloadSkinSE();
			
			_phase = Phase.WAIT_RELEASE;
			break;
		// Unlike the other updaters, this step polls no unloading flag; it only delays the load by
		// one Update call.
		case Phase.WAIT_RELEASE:
			_phase = Phase.BEGIN_LOAD1;
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.Sound.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.Sound.SkinTable[targetIdx];
				SingletonMonoBehaviour<SoundManager>.Instance.LoadSkinSE(path);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			if(SingletonMonoBehaviour<SoundManager>.Instance.GetIsSkinSELoaded())
			{
				_phase = Phase.END;
			}
			break;
		case Phase.END:
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetSeId(newId);
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_SE);
			isComplete = true;
			break;
		}
		return isComplete;
	}

	/// <summary>
	/// Replaces the tunnel: destroys it, unloads its skin and waits, loads the new skin, creates
	/// the background once loading is done, then stores the id.
	/// </summary>
	private bool UpdateTunnelSkin(int newId)
	{
		bool isComplete = false;
		switch(_phase)
		{
		case Phase.INIT:
			{
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.ChangeSkin_Tunnel);

				_phase = Phase.BEGIN_RELEASE;
			}
			break;
		case Phase.BEGIN_RELEASE:
			// トンネルを消去する
			Singleton<MapModelManager>.Instance.DestoryTunnel();

			_phase = Phase.PRE_WAIT_RELEASE;
			break;
		case Phase.PRE_WAIT_RELEASE:
			// トンネルモデルの開放
			Singleton<MapModelManager>.Instance.UnloadTunnelSkin();
			
			_phase = Phase.WAIT_RELEASE;
			break;
		case Phase.WAIT_RELEASE:
			if(Singleton<MapModelManager>.Instance.IsUnloadingTunnel())
			{
				break;
			}
			
			_phase = Phase.BEGIN_LOAD1;
			break;
		case Phase.BEGIN_LOAD1:
			{
				int targetIdx = newId;
				if(targetIdx >= AssetBundleSkinName.Tunnel.MaxSkinIndex)
				{
					targetIdx = 0;
				}
				string path = AssetBundleSkinName.Tunnel.SkinTable[targetIdx];
				Singleton<MapModelManager>.Instance.LoadTunnelSkin(path);
				_phase = Phase.WAIT_LOAD1;
			}
			break;
		case Phase.WAIT_LOAD1:
			if(Singleton<MapModelManager>.Instance.IsLoadedTunnel())
			{
				Singleton<MapModelManager>.Instance.CreateBackGround();

				_phase = Phase.END;
			}
			break;
		case Phase.END:
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetTunnelSkinId(newId);

			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.ChangeSkin_Tunnel);
			isComplete = true;
			break;
		}

		return isComplete;
	}

	/// <summary>
	/// Signals completion to the game framework; called both when idle and after a quit.
	/// </summary>
	private void OnCompleteAll()
	{
		GameFramework.Instance.Notify(GameFramework.NotifyLabel.SKIN_CHANGE_COMPLETE);
	}
};
