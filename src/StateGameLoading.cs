/*
 * Loads what a game needs before it starts. Any map setting already loaded is unloaded first. The
 * map setting is then loaded and handed to the map framework through a callback. Last, the in-game
 * UI is loaded and set up for the current rule. Update advances one phase per call, and the final
 * step sends LOADING_COMPLETE once before idling in END.
 */
using UnityEngine;

// ゲームスタートの読み込み状態を管理する
public class StateGameLoading : StateGameBase
{
	private enum Phase
	{
		INIT = 0,
		WAIT_RELEASE,
		WAIT_LOAD_DATA,
		WAIT_LOAD_UI,

		END_LOAD_DATA,

		END
	}
	
	private Phase	_phase;
	private DisplayGame.Controll _displayControll;
	/// <summary>
	/// Makes the UI load request happen once, even though WAIT_LOAD_UI runs on every frame until
	/// loading ends.
	/// </summary>
	private bool _isStartLoadingHud;

	public StateGameLoading()
	{
	}

	~StateGameLoading()
	{
	}

	public override void Init()
	{
		_phase = Phase.INIT;
	}

	public override void Update()
	{
		switch(_phase)
		{
		case Phase.INIT:
			// マップ設定が読み込まれていた場合開放する
			if(Singleton<MapSettingManager>.Instance.IsLoaded())
			{
				MapFramework framework = GameFramework.Instance.GetMapFramework();
				framework.UnsetLoadAssetData();
				
				Singleton<MapSettingManager>.Instance.Unload();
				_phase = Phase.WAIT_RELEASE;

				SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.UnloadMapSetting);
			}
			else
			{
				_phase = Phase.WAIT_LOAD_DATA;
			}
			break;
		case Phase.WAIT_RELEASE:
			if(Singleton<MapSettingManager>.Instance.IsUnloading())
			{
				break;
			}

			_phase = Phase.WAIT_LOAD_DATA;
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.UnloadMapSetting);
			break;
		// The phase leaves this step only when SetupMapFramework runs as the load callback; until
		// then this branch runs again on each Update.
		case Phase.WAIT_LOAD_DATA:
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadMapSetting);
			Singleton<MapSettingManager>.Instance.Load(SetupMapFramework);
			break;
		case Phase.WAIT_LOAD_UI:
            if (!_isStartLoadingHud)
            {
                _isStartLoadingHud = true;
                DisplayGame.LoadDisplayGame(SingletonMonoBehaviour<Framework>.Instance);
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadGameUI);
            }

			if(DisplayGame.GetIsLoadedDisplayGame())
			{
				GameTuningParamGameRule gameRule = GameFramework.Instance.GetGamePlayInfo().GetTuningParamGameRule();
				// Rule to layout: TIME becomes TimeAttackByScore when the game rule exists and
				// clears by goal score, otherwise TimeAttack; BOSS becomes Boss; any other rule
				// keeps ScoreAttack.
				DisplayGame.UIType uiType = DisplayGame.UIType.ScoreAttack;
				if(Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.TIME)
				{
					if(gameRule != null && gameRule.isClearByGoalScore)
					{
						uiType = DisplayGame.UIType.TimeAttackByScore;
					}
					else
					{
						uiType = DisplayGame.UIType.TimeAttack;
					}
				}
				else if(Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS)
				{
					uiType = DisplayGame.UIType.Boss;
				}
				
				_displayControll = DisplayGame.GetControllReference();
				
				_displayControll.Initialize(uiType);
				_displayControll.NowRecord = 0;
				
				// 時間などゲーム開始時に表示する物は未だBGMを再生していないのでここでは表示しない
				_displayControll.IsShow = false;
				
				_phase = Phase.END_LOAD_DATA;
				SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadGameUI);
            }
			break;
		case Phase.END_LOAD_DATA:
			_phase = Phase.END;
			GameFramework.Instance.Notify(GameFramework.NotifyLabel.LOADING_COMPLETE);
			break;
		case Phase.END:

			break;
		}
	}

	public override void Term()
	{
	}

	public void StartLoadingSkin()
	{
	}

	/// <summary>
	/// Load callback: gives the loaded asset data to the map framework and registers each file name
	/// under its list position, so three names get indices 0, 1 and 2. It then moves on to loading
	/// the UI.
	/// </summary>
	private void SetupMapFramework(LoadAssetData def)
	{
		MapFramework framework = GameFramework.Instance.GetMapFramework();
		framework.SetLoadAssetData(def);
		
		System.Collections.Generic.List<string> fileNameList = Singleton<MapSettingManager>.Instance.FileNameList;
		int idx = 0;
		foreach(var filename in fileNameList)
		{
			framework.SetAssetName(idx, filename);
			idx++;
		}
		
		
		_phase = Phase.WAIT_LOAD_UI;
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadMapSetting);
	}
};
