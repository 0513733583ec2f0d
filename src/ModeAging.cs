/*
 * Drives an unattended test run by faking menu and gameplay input. Other modes read the flags it
 * sets through IsInput, and ModeBase folds the system flags into its trigger, level and repeat
 * checks. Each _Update clears all flags and counts _timer down. Once per INPUT_INTERVAL it looks
 * up which mode is open and sets one press, either chosen by weighted random draws or fixed by
 * AgingMode. For the pause screen it queues a press sequence in _inputList and plays it through
 * the ProcSerialInput coroutine, which sets _holdInput so _Update leaves the flags alone until the
 * sequence ends.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PCE2.Define;
using DORLABEX;
using HumanInput;
using static GamePlayInput;


public class ModeAging : global::UI.ModeDLBase
{
	/// <summary>
	/// Measured in the same units as GameConstants.TimePerFrame, which _Update subtracts from
	/// _timer each frame; one press is chosen each time _timer reaches zero or below.
	/// </summary>
	private static readonly float INPUT_INTERVAL = 0.5f;

	/// <summary>
	/// Normal picks presses at random on most screens; Retry and Exit make some screens press a
	/// fixed key instead, and Exit also drops CANCEL from the course select draw.
	/// </summary>
	public enum AgingModeType
	{
		Normal,
		Retry,
		Exit,
	}

	public AgingModeType AgingMode { get; set; }

	private DateTime _startDateTime;
	/// <summary>
	/// Set once in Awake from the UTC time, and returned by GetStartDateTimeStr when it is called
	/// with no argument.
	/// </summary>
	private string _startDateTimeStr = string.Empty;

	/// <summary>
	/// Indexed by SystemInputLabel; sized to SYSTEM_INPUT_LABEL_NUM so every label has a slot.
	/// </summary>
	private bool[] _input;
	/// <summary>
	/// Indexed by GameInputLabel and read through IsInput(InputData).
	/// </summary>
	private bool[] _inputGame;
	private enum GameInputLabel
	{
		DirRight = 0,
		DirUp,
		DirLeft,
		DirDown,
		BombJump,
		Stop,

		LABEL_NUM,
	}

	/// <summary>
	/// Starts at zero, so the first _Update after Awake already makes a press.
	/// </summary>
	private float _timer = 0;

	/// <summary>
	/// Presses to replay one at a time by ProcSerialInput, which empties the list when it is done.
	/// </summary>
	private List<SystemInputLabel> _inputList = new List<SystemInputLabel>();
	/// <summary>
	/// True while ProcSerialInput runs, so the coroutine alone sets and clears the flags.
	/// </summary>
	private bool _holdInput = false;


	private void Awake()
	{
		AgingMode = AgingModeType.Normal;

		// Both arrays are sized from their enum counts, so every label casts to a valid index.
		_input = new bool[(int)SystemInputLabel.SYSTEM_INPUT_LABEL_NUM];
		_inputGame = new bool[(int)GameInputLabel.LABEL_NUM];

		DateTime now = DateTime.UtcNow;
		_startDateTimeStr = GetStartDateTimeStr(now);
	}


	protected override IEnumerator _BeginScene()
	{
		yield return 0;
	}


	protected override void _Update()
	{
		base._Update();

		// Returning before ClearInput keeps the coroutine's one-frame press visible to readers.
		if (_holdInput)
		{
			return;
		}

		// Clearing every frame means each press set below lasts only until the next _Update, which
		// is a single frame.
		ClearInput();

		_timer -= GameConstants.TimePerFrame;
		if (_timer > 0)
		{
			return;
		}

		_timer = INPUT_INTERVAL;

		// Random.Range with int bounds excludes the maximum, so rndA is 1..99 and rndB is 1..9999.
		// Each branch subtracts weights in turn, and the first step that reaches zero or below
		// picks the key.
		int rndA = UnityEngine.Random.Range(1, 100);
		int rndB = UnityEngine.Random.Range(1, 10000);
		// The modes are checked in this order and the first open one decides, so the pause screen
		// is handled before the game branch.
		if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeTitle>() != null)
		{
			// Title.

			_input[(int)SystemInputLabel.OK] = true;
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeMainMenu>() != null)
		{
			// メインメニュー.

			rndA -= 20;	// スコアアタック
			// The weights 20+40+40 total 100, which is above rndA's maximum of 99, so a key is
			// always pressed. For example, rndA 35 leaves 15 after this step and -25 after the
			// next, which presses UP.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.OK] = true;
				return;
			}

			rndA -= 40;	// モニター
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.UP] = true;
				return;
			}

			rndA -= 40;	// ゲーム設定
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.DOWN] = true;
				return;
			}
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeScoreAttackCourseSelect>() != null)
		{
			// スコアアタックコース変更.

			rndA -= 15;	// OK:開始.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.OK] = true;
				return;
			}
			// In Exit mode the weights total 95, so a draw of 96..99 presses nothing on this tick.
			if (AgingMode != AgingModeType.Exit)
			{
				rndA -= 5;	// CANCEL:ゲーム.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.CANCEL] = true;
					return;
				}
			}
			rndA -= 15;	// LEFT:コース切替.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.LEFT] = true;
				return;
			}
			rndA -= 15;	// RIGHT:コース切替.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.RIGHT] = true;
				return;
			}
			rndA -= 25;	// UP:ゲーム設定へ.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.UP] = true;
				return;
			}
			rndA -= 25;	// DOWN:ゲーム設定へ.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.DOWN] = true;
				return;
			}
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeScoreAttackSetting>() != null)
		{
			// スコアアタック設定.

			if (AgingMode == AgingModeType.Retry)
			{
				_input[(int)SystemInputLabel.OK] = true;
			}
			else if (AgingMode == AgingModeType.Exit)
			{
				_input[(int)SystemInputLabel.CANCEL] = true;
			}
			else
			{
				// The weights 15+5+20+20+20+20 total 100, so one key is always pressed.
				rndA -= 15;	// OK:決定.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.OK] = true;
					return;
				}
				rndA -= 5;	// CANCEL:戻る.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.CANCEL] = true;
					return;
				}
				rndA -= 20;	// LEFT:上へ.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.LEFT] = true;
					return;
				}
				rndA -= 20;	// RIGHT:下へ.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.RIGHT] = true;
					return;
				}
				rndA -= 20;	// UP:構築へ.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.UP] = true;
					return;
				}
				rndA -= 20;	// DOWN:構築へ.
				if (rndA <= 0)
				{
					_input[(int)SystemInputLabel.DOWN] = true;
					return;
				}
			}
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeOptionHowToPlay>() != null)
		{
			// 遊びかた.

			_input[(int)SystemInputLabel.CANCEL] = true;
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModePause>() != null)
		{
			// ポーズ.

			if (AgingMode == AgingModeType.Retry)
			{
				// In Retry mode RU is pressed on every tick instead of playing the queued
				// sequence.
				_input[(int)SystemInputLabel.RU] = true;
			}
			else
			{
				_inputList.Add(SystemInputLabel.UP);
				_inputList.Add(SystemInputLabel.OK);

				// ゲームやめる.
				_inputList.Add(SystemInputLabel.UP);
				_inputList.Add(SystemInputLabel.OK);

				// Each queued press waits 60 frames, is held for one frame and is then cleared.
				// After the last press, 120 more frames pass before _holdInput is released and
				// random input resumes.
				StartCoroutine(ProcSerialInput(60, 120));
			}
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeLineGraphResult>() != null
			|| SingletonMonoBehaviour<ModeManager>.Instance.GetMode<global::UI.ModeBarGraphResult>() != null)
		{
			// リザルト.

			_input[(int)SystemInputLabel.OK] = true;
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeRankingUpload>() != null
			|| SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeSaveData>() != null)
		{
			// データアップロード/セーブ.

			rndA -= 50;	// OK.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.OK] = true;
				return;
			}
			rndA -= 25;	// LEFT.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.LEFT] = true;
				return;
			}
			rndA -= 25;	// RIGHT.
			if (rndA <= 0)
			{
				_input[(int)SystemInputLabel.RIGHT] = true;
				return;
			}
		}
		else if (SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeGame>() != null)
		{
			// In a score-attack game under Retry, PAUSE is pressed on every tick.
			if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK
				 && AgingMode == ModeAging.AgingModeType.Retry)
			{
				_input[(int)SystemInputLabel.PAUSE] = true;
			}
			else
			{
				// rndB is spread over 10 for pause, 2400 for each direction and 200 for action,
				// and the rest (9811..9999) falls through to Stop. For example, rndB 5000 leaves
				// 4990, then 2590, then 190, and reaches -2210 at the left step, which presses
				// DirLeft.
				rndB -= 10;	// 一時停止
				if (rndB <= 0)
				{
					_input[(int)SystemInputLabel.PAUSE] = true;
					return;
				}

				rndB -= 2400; // 右
				if (rndB <= 0)
				{
					_inputGame[(int)GameInputLabel.DirRight] = true;
					StartCoroutine(ProcSerialInput());
					return;
				}
				rndB -= 2400; // 上
				if (rndB <= 0)
				{
					_inputGame[(int)GameInputLabel.DirUp] = true;
					StartCoroutine(ProcSerialInput());
					return;
				}
				rndB -= 2400; // 左
				if (rndB <= 0)
				{
					_inputGame[(int)GameInputLabel.DirLeft] = true;
					StartCoroutine(ProcSerialInput());
					return;
				}
				rndB -= 2400; // 下
				if (rndB <= 0)
				{
					_inputGame[(int)GameInputLabel.DirDown] = true;
					StartCoroutine(ProcSerialInput());
					return;
				}

				rndB -= 200; // アクション
				if (rndB <= 0)
				{
					_inputGame[(int)GameInputLabel.BombJump] = true;
					return;
				}

				// 射撃.
				_inputGame[(int)GameInputLabel.Stop] = true;
			}
		}
		else
		{
			// その外のモードではCANCEL入力して戻す.

			_input[(int)SystemInputLabel.CANCEL] = true;
		}
	}


	protected override IEnumerator _Terminate()
	{
		yield return 0;
	}


	public DateTime GetStartDateTime()
	{
		return _startDateTime;
	}

	/// <summary>
	/// Each field is written with its plain ToString, so no field is zero padded (5 minutes prints
	/// as 5) and the hour runs 0..23. With no argument the method returns the string cached in
	/// Awake.
	/// </summary>
	public string GetStartDateTimeStr(DateTime? dateTime = null)
	{
		if (dateTime != null)
		{
			DateTime date = (DateTime)dateTime;
			System.Text.StringBuilder cSB = new System.Text.StringBuilder();
			cSB.Append(date.Year.ToString())
				.Append("/")
				.Append(date.Month.ToString())
				.Append("/")
				.Append(date.Day.ToString())
				.Append(" ")
				.Append(date.Hour.ToString())
				.Append(":")
				.Append(date.Minute.ToString())
				.Append(":")
				.Append(date.Second);
			return cSB.ToString();
		}

		return _startDateTimeStr;
	}

	public bool IsInput(SystemInputLabel label)
	{
		return _input[(int)label];
	}

	private void SetInput(SystemInputLabel label)
	{
		// Clearing first leaves exactly one label set during a serial sequence.
		ClearInput();

		_input[(int)label] = true;
	}

	/// <summary>
	/// DirUp, and any InputData value not listed in the switch, falls to the DirUp default.
	/// </summary>
	public bool IsInput(InputData label)
	{
		GameInputLabel type = GameInputLabel.DirUp;

		switch (label)
		{
			case InputData.DirRight:
				type = GameInputLabel.DirRight;
				break;
			case InputData.DirLeft:
				type = GameInputLabel.DirLeft;
				break;
			case InputData.DirDown:
				type = GameInputLabel.DirDown;
				break;
			case InputData.BombJump:
				type = GameInputLabel.BombJump;
				break;
			case InputData.Stop:
				type = GameInputLabel.Stop;
				break;
		}

		return _inputGame[(int)type];
	}

	private void ClearInput()
	{
		// SystemInput.
		{
			foreach (int i in Enumerable.Range(0, _input.Length))
			{
				_input[i] = false;
			}
		}

		// GameInput.
		{
			foreach (int i in Enumerable.Range(0, _inputGame.Length))
			{
				_inputGame[i] = false;
			}
		}
	}

	/// <summary>
	/// interval is the number of frames waited before each queued press, and waitFrame the number
	/// waited after the whole list; both count yields.
	/// </summary>
	private IEnumerator ProcSerialInput(int interval = 60, int waitFrame = 0)
	{
		_holdInput = true;

		foreach (SystemInputLabel input in _inputList)
		{
			for (int i = 0; i < interval; i++)
			{
				yield return null;
			}

			SetInput(input);

			// Yields once so the press stays visible for one frame before ClearInput.
			yield return null;

			ClearInput();
		}

		// Emptied here so the next sequence starts from an empty queue.
		_inputList.Clear();

		for (int i = 0; i < waitFrame; i++)
		{
			yield return null;
		}

		_holdInput = false;
	}
}
