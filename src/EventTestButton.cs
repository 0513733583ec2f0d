/*
 * Debug panel that steps through test mission goals loaded from XML and feeds game events to a
 * script VM so each goal can be checked by hand. OnGUI draws one button per row, and Update lets a
 * keyboard or joystick user move the highlight and press Submit to run the same row's action.
 * MakeNextEvent builds a fresh ScriptVM, seeds it with setup events and binds the next mission
 * goal to it. The event methods send to that VM, and CheckIt asks the bound goal to evaluate it.
 * scriptVM is null until MakeNextEvent has run once, so it must come before any event method.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventTestButton : MonoBehaviour
{
	Text targetName;
	Text targetGoal;
	Text checkValue;
	Text titleString;
	Text hintString;
	Text jumpText;

	/// <summary>
	/// Position of the next mission to bind; when it reaches missions.Length, the next
	/// MakeNextEvent resets it to 0 instead of binding.
	/// </summary>
	int index = 0;

	XMLScript.MissionGoal[] missions;

	/// <summary>
	/// Replaced by a new instance on every successful MakeNextEvent, so events sent earlier do not
	/// carry over to the next goal.
	/// </summary>
	XMLScript.ScriptVM scriptVM;

	/// <summary>
	/// Null before the first MakeNextEvent and after a reset; Update then shows "none" as the goal
	/// text.
	/// </summary>
	XMLScript.MissionGoal ms;

	private GUIStyle style;
	private GUIStyle styleSelected;
	/// <summary>
	/// Highlighted row. ItemNext and ItemPrev change it without bounds, and OnGUI clamps it back
	/// into range after laying out the rows.
	/// </summary>
	private int selectedIndex = 0;
	/// <summary>
	/// State sent by the next JumpEvent; it alternates between JumpUp and Landing on each send.
	/// </summary>
	XMLScript.JumpEvent.Jump jump;

	/// <summary>
	/// Values follow the row order drawn in OnGUI (0 to 24), so a value cast from selectedIndex
	/// selects the same row's action on Submit.
	/// </summary>
	enum ProcessNumber
	{
		MakeNextEvent = 0,
        CheckIt,
        Reload,
        None0,
        GaugeMaxEvent,      		// クッキー全取得
        EatFruit,  					// フルーツ
		JumpEvent,                  // ジャンプ/着地
        MakeGhostAngryEvent,		// ゴーストが怒状態になる
        TouchAngryGhostEvent,           // 怒りゴースト衝突
        TouchGhostEvent,                    // ゴースト衝突
        SetSleepingMinions,             // 眠りミニオンを用意する
		WakeUpMinion,               // 眠りミニオンを起こす
        EatPowerCookie,             // パワークッキー
        EatAfraidGhost,             // 怖がりゴーストを食べた
        EatTrainGhost,              // トレインリーダーを食べた
        EatItemGhost,               // アイテムゴーストを食べた
        BossMaseClear,                   // ボス面の迷路をクリアした
        EatSuperPower,              // スーパーパワークッキーを食べた
        NextStage,                  // 面更新をした
        Brake,                      // ブレーキをかけた
		Spark,                      // コーナリングで火花を散らした
		IncreaseBom,                // ボムが増えた
		ScoreDown,                  // ミス/面更新でクッキーのスコアダウン
		Score500,                   // クッキーのスコアが500になった
        DecRemain,                  // 残機を食べてしまった
	}

	/// <summary>
	/// GameObject.Find returns null when no active object has this name, so a missing UI object
	/// throws a NullReferenceException here and stops Start.
	/// </summary>
	private T GetComponent<T>(string str)
	{
		GameObject h = GameObject.Find(str);
		return h.GetComponent<T>();
	}

	// Use this for initialization
	void Start()
	{
		targetName = GetComponent<Text>("TargetName");
		targetGoal = GetComponent<Text>("TargetGoal");
		checkValue = GetComponent<Text>("CheckValue");
		titleString = GetComponent<Text>("TitleString");
		hintString = GetComponent<Text>("Hint");
		// テスト用XMLデータを読み込み.
		missions = XMLScript.MissionGoal.XMLLoadTest();
		timeOfLastChange = 0;
	}

	/// <summary>
	/// Static, so the repeat delay is shared by every instance; Start resets it, as
	/// Time.timeSinceLevelLoad restarts at each scene load.
	/// </summary>
	private static float timeOfLastChange = 0;

	// Update is called once per frame
	void Update()
	{
		// Refreshes the goal text every frame so progress shows as events arrive; a null string
		// from GetString keeps the previous text.
		if ( ms  != null )
		{
			string goals = ms.GetString();
			if ( goals != null )
			{
				targetGoal.text = goals;
			}
		}
		else
		{
			targetGoal.text = "none";
		}
		// Fires once on release, so holding Submit does not repeat the action.
		if (Input.GetButtonUp("Submit"))
		{
			switch (selectedIndex)
			{
				case (int)ProcessNumber.MakeNextEvent:                   // ゴール要素作成
					MakeNextEvent();
					break;
				case (int)ProcessNumber.CheckIt:                    // ゴール要素をチェックする
					CheckIt();
					break;
				case (int)ProcessNumber.Reload:                     // 設定をリロードする
					Reload();
					break;
				// Row 3 differs by input: Submit does nothing here, while clicking the row calls
				// Button2 in OnGUI.
				case (int)ProcessNumber.None0:
					break;
				case (int)ProcessNumber.GaugeMaxEvent:              // ゲージ全取得
					GaugeMaxEvent();
					break;
				case (int)ProcessNumber.EatFruit:				    // フルーツ取得
					EatFruit();
					break;
				case (int)ProcessNumber.JumpEvent:                  // ジャンプ
					JumpEvent();
					break;
				case (int)ProcessNumber.MakeGhostAngryEvent:        // ゴーストが怒り状態にする
					MakeGhostAngryEvent();
					break;
				case (int)ProcessNumber.TouchAngryGhostEvent:       // 怒りゴーストに衝突
					TouchAngryGhostEvent();
					break;
				case (int)ProcessNumber.TouchGhostEvent:            // ゴーストに触った
					TouchGhostEvent();
					break;
                // Row 10 also differs: Submit sends SetSleepingMinions, while the matching OnGUI
                // button has an empty body.
                case (int)ProcessNumber.SetSleepingMinions:         // 眠りミニオンを生成する
                    SetSleepingMinions();
                    break;
				case (int)ProcessNumber.WakeUpMinion:               // 眠りミニオンを起こす
					WakeUpMinion();
					break;
				case (int)ProcessNumber.EatPowerCookie:             // パワークッキー
					EatPowerCookie();
					break;
				case (int)ProcessNumber.EatAfraidGhost:             // 怖がりゴーストを食べた
					EatAfraidGhost();
					break;
				case (int)ProcessNumber.EatTrainGhost:              // トレインリーダーを食べた
					EatTrainGhost();
					break;
				case (int)ProcessNumber.EatItemGhost:               // アイテムゴーストを食べた
					EatItemGhost();
					break;
				case (int)ProcessNumber.BossMaseClear:                   // ボス面の迷路クリア
					BossMazeClear();
					break;
				case (int)ProcessNumber.EatSuperPower:              // スーパーパワークッキー
					EatSuperPower();
					break;
				case (int)ProcessNumber.NextStage:                  // 面更新をした
					NextStage();
					break;
				case (int)ProcessNumber.Brake:                      // ブレーキ
					Brake();
					break;
				case (int)ProcessNumber.Spark:                      // 火花
					Spark();
					break;
				case (int)ProcessNumber.IncreaseBom:                // ボムが増えた
					IncreaseBom();
					break;
				case (int)ProcessNumber.ScoreDown:                  // スコアが減った
					ScoreDown();
					break;
				case (int)ProcessNumber.Score500:						// クッキースコアが500になった
					Score500();
					break;
				case (int)ProcessNumber.DecRemain:						// 残機を１つ減らす
					DecRemain();
					break;

			}

		}


		// Negated, so pushing the stick down gives a positive value and moves the highlight down
		// the list through ItemNext.
		float axis = -Input.GetAxis("Vertical");

		KeyCode upKey = KeyCode.Joystick1Button10;
		KeyCode downKey = KeyCode.Joystick1Button12;

		// isUp pairs with Joystick1Button12 and isDown with Joystick1Button10. The 0.1 threshold
		// ignores small stick drift.
		bool isUp = (axis > +0.1f) || Input.GetKey(downKey);
		bool isDown = (axis < -0.1f) || Input.GetKey(upKey);

		float WaitLate = 0.3f;

		// Computed once before both checks, so if both directions are active in one frame, both
		// steps run and cancel out.
		float timeDelta = Time.timeSinceLevelLoad - timeOfLastChange;

		// Holding a direction repeats at most once per 0.3 s. For example, a change at 1.0 s
		// allows the next one only after 1.3 s.
		if (isUp && timeDelta > WaitLate)
		{
			ItemNext();
			timeOfLastChange = Time.timeSinceLevelLoad;
		}
		if (isDown && timeDelta > WaitLate)
		{
			ItemPrev();
			timeOfLastChange = Time.timeSinceLevelLoad;
		}


	}

	void MakeNextEvent()
	{
		// With 3 missions, presses 1 to 3 bind missions 0, 1 and 2, press 4 shows "reset!!", and
		// press 5 binds mission 0 again.
		if ( index < missions.Length )
		{
			scriptVM = new XMLScript.ScriptVM();       // VM初期化
			// Seed events go into the new VM before ms.Init, so they are already there when the
			// goal is bound.
			scriptVM.sendEvent(new XMLScript.SetBossMazeRestEvent(10));
			scriptVM.sendEvent(new XMLScript.SetSleepingGhostEvent(3));
			scriptVM.sendEvent(new XMLScript.SetTrainLeaderCountEvent(3));
			scriptVM.sendEvent(new XMLScript.SetRemainingPacmanEvent(3));

			// The goal object is shared with the missions array, so rebinding the same index
			// reuses it and relies on Init to prepare it again.
			ms = missions[index];
			ms.Init(scriptVM);

			string goals = ms.GetString();
			if ( goals != null )
			{
				targetGoal.text = goals;
			}

			targetName.text = ms.Label;
			titleString.text = ms.GetTitleString();
			hintString.text = ms.GetHint();

			index++;
		}
		else
		{
			// scriptVM is kept here, so event buttons still send to the last VM while no goal is
			// bound.
			index = 0;
			targetName.text = "reset!!";
			ms = null;
		}
	}

	void CheckIt()
	{
		if (ms != null)
		{
			// The number is written to checkValue whatever its sign. Nothing happens while no goal
			// is bound.
			var value = ms.Check(scriptVM);
			if (value == 0)
			{
				checkValue.text = "0";
			}
			else if (value < 0)
			{
				checkValue.text = value.ToString();
			}
			else if (value > 0)
			{
				checkValue.text = value.ToString();
			}
		}

	}

	void Reload()
	{
		// Only the list is replaced: index and ms stay as they are. If index is past the new
		// length, the next MakeNextEvent takes the reset branch.
		missions = XMLScript.MissionGoal.XMLLoadTest();
	}

	public void Button2()
	{
		// Saves the test XML; reached only by clicking row 3.
		XMLScript.MissionGoal.XMLSaveTest();
	}

	void guistart()
	{
		// Styles are built lazily from GUI.skin, which Unity only allows inside OnGUI, so this
		// runs from there and builds them only once.
		if (style == null || styleSelected == null)
		{
			int FontSize = 8;

			GUIStyle style1;
			GUIStyle style2;
			{
				var parent = GUI.skin.GetStyle("Button");
				style1 = new GUIStyle(parent);
				style2 = new GUIStyle(parent);
			}

			style1.fontSize = FontSize;
			style1.alignment = TextAnchor.MiddleCenter;
			// The selected row uses 16-point text and other rows use 8-point text, which is how
			// the highlight shows.
			style2.fontSize = FontSize + 8;
			style2.alignment = TextAnchor.MiddleCenter;

			styleSelected = style2;
			style = style1;

		}

	}
	GUIStyle getStyle(bool flag)
	{
		return flag ? styleSelected : style;
	}

	void JumpEvent()
	{
		// The current state is sent first and then flipped, so consecutive presses alternate
		// JumpUp and Landing.
		scriptVM.sendEvent(new XMLScript.JumpEvent(jump));
		if (jump == XMLScript.JumpEvent.Jump.JumpUp)
		{
			jump = XMLScript.JumpEvent.Jump.Landing;
		}
		else
		{
			jump = XMLScript.JumpEvent.Jump.JumpUp;
		}
	}

	void GaugeMaxEvent()
	{
		scriptVM.sendEvent(new XMLScript.GaugeMaxEvent());
	}

	void EatFruit()
	{
		scriptVM.sendEvent(new XMLScript.EatFruitEvent());
	}

	void MakeGhostAngryEvent()
	{
		scriptVM.sendEvent(new XMLScript.MakeGhostAngryEvent());
	}

	void TouchAngryGhostEvent()
	{
		scriptVM.sendEvent(new XMLScript.TouchAngryGhostEvent());
	}

	void TouchGhostEvent()
	{
		scriptVM.sendEvent(new XMLScript.GhostTouchEvent());
	}

	void SetSleepingMinions()
	{
		// Sends the same count of 3 that MakeNextEvent seeds.
		scriptVM.sendEvent(new XMLScript.SetSleepingGhostEvent(3));
	}

	void WakeUpMinion()
	{
		scriptVM.sendEvent(new XMLScript.SleepingGhostEvent(XMLScript.SleepingGhostEvent.SleepingState.AWake));
	}

	void EatPowerCookie()
	{
		scriptVM.sendEvent(new XMLScript.EatPowerUpEvent());
	}

	void EatAfraidGhost()
	{
		scriptVM.sendEvent(new XMLScript.EatAfraidGhostEvent());
	}

	void EatTrainGhost()
	{
		scriptVM.sendEvent(new XMLScript.EatTrainLeaderEvent());
	}

	void EatItemGhost()
	{
		scriptVM.sendEvent(new XMLScript.EatItemGhostEvent());
	}

	void BossMazeClear()
	{
		scriptVM.sendEvent(new XMLScript.BossMazeClearEvent());
	}

	void EatSuperPower()
	{
		scriptVM.sendEvent(new XMLScript.EatSuperPowerCoockieEvent());
	}
	void NextStage()
	{
		scriptVM.sendEvent(new XMLScript.NextStageEvent());

	}
	void Brake()
	{
		scriptVM.sendEvent(new XMLScript.BrakeEvent());

	}
	void Spark()
	{
		scriptVM.sendEvent(new XMLScript.SparkEvent());
	}

	void IncreaseBom()
	{
		scriptVM.sendEvent(new XMLScript.IncreaseBomEvent());
	}
	void ScoreDown()
	{
		scriptVM.sendEvent(new XMLScript.ScoreDownEvent());
	}

	void Score500()
	{
		scriptVM.sendEvent(new XMLScript.Score500Event());
	}

	void DecRemain()
	{
		scriptVM.sendEvent(new XMLScript.DecRemainingPacmanEvent());
	}




	public void OnGUI()
	{

		guistart();

		// Fixed 200-pixel-wide area. Its height of 1280 fits all 25 rows at the selected row's
		// larger font.
		GUILayout.BeginArea(new Rect(10, 10, 200, 1280));

		// Post-increment compares the row's own number before moving on, so row i is highlighted
		// when selectedIndex equals i. After the last row, count is 25.
		var count = 0;

		// 次ゴールへ進む
		if (GUILayout.Button("次のイベント作成", getStyle(count++ == selectedIndex)))
		{
			MakeNextEvent();
		}

		// ゴールチェック
		if (GUILayout.Button("チェックする", getStyle(count++ == selectedIndex)))
		{
			CheckIt();
		}

		// 設定変更
		if (GUILayout.Button("Reload", getStyle(count++ == selectedIndex)))
		{
			Reload();
		}
		if (GUILayout.Button("---------", getStyle(count++ == selectedIndex)))
		{
			Button2();
		}
		if (GUILayout.Button("ゲージMAX", getStyle(count++ == selectedIndex)))    // クッキー全取得
        {
			GaugeMaxEvent();
		}
		if (GUILayout.Button("eat フルーツ", getStyle(count++ == selectedIndex)))						// フルーツ取得
		{
			EatFruit();
		}
		// Labelled with the state the next click will send.
		if (GUILayout.Button(jump.ToString(), getStyle(count++ == selectedIndex)))						// ジャンプ/着地
		{
			JumpEvent();
		}
		if (GUILayout.Button("ゴーストを怒らせた", getStyle(count++ == selectedIndex)))					// ゴーストを怒らせる
		{
			MakeGhostAngryEvent();
		}
		if (GUILayout.Button("怒ったゴーストに触った", getStyle(count++ == selectedIndex)))				// 怒状態のゴーストに触れる
		{
			TouchAngryGhostEvent();
		}
		if (GUILayout.Button("怒らせずにゴーストに触った", getStyle(count++ == selectedIndex)))
		{
			TouchGhostEvent();
		}
		// Placeholder row kept so row numbers stay aligned with ProcessNumber.
		if (GUILayout.Button("------", getStyle(count++ == selectedIndex)))
        {
        }
		if (GUILayout.Button("眠りミニオンを起こした", getStyle(count++ == selectedIndex)))				// 眠りミニオンを起こす
        {
			WakeUpMinion();
		}
		if (GUILayout.Button("パワークッキーを食べた", getStyle(count++ == selectedIndex)))				// パワークッキー
		{
			EatPowerCookie();
		}
		if (GUILayout.Button("青ゴーストを食べた", getStyle(count++ == selectedIndex)))					// 怖がりゴーストを食べた
		{
			EatAfraidGhost();
		}
		if (GUILayout.Button("トレインを食べ終わった", getStyle(count++ == selectedIndex)))				// トレインリーダーを食べ終わった
		{
			EatTrainGhost();
		}
		if (GUILayout.Button("アイテムゴースを食べた", getStyle(count++ == selectedIndex)))				// アイテムゴーストを食べた
		{
			EatItemGhost();
		}
		if (GUILayout.Button("ボス面の迷路を１つクリアした", getStyle(count++ == selectedIndex)))			// ボス面の迷路をクリアした
		{
			BossMazeClear();
		}
		if (GUILayout.Button("スーパーパワークッキーを食べた", getStyle(count++ == selectedIndex)))			// スーパーパワークッキー
		{
			EatSuperPower();
		}
		if (GUILayout.Button("面更新をした", getStyle(count++ == selectedIndex)))						// 面更新
		{
			NextStage();
		}
		if (GUILayout.Button("ブレーキがかかった", getStyle(count++ == selectedIndex)))						// ブレーキがかかった
		{
			Brake();
		}
		if (GUILayout.Button("（コーナリングで）火花が散った", getStyle(count++ == selectedIndex)))					// （コーナリングで）火花が散った
		{
			Spark();
		}
		if (GUILayout.Button("ボムが増えた", getStyle(count++ == selectedIndex)))						// ボムが増えた
		{
			IncreaseBom();
		}
		if (GUILayout.Button("ミスや食べ残し面更新でクッキーのスコアが減った", getStyle(count++ == selectedIndex)))					// ミス/食べ残し面更新でクッキーのスコアが減った
		{
			ScoreDown();
		}
		if (GUILayout.Button("クッキーのスコアが５００点になった", getStyle(count++ == selectedIndex)))			// クッキースコアが５００点になった
        {
			Score500();
        }
		if (GUILayout.Button("残機を１個食べた", getStyle(count++ == selectedIndex)))						// 残機を１つ減らす
		{
			DecRemain();
		}
		// Clamp to 0..count-1. For example, ItemNext from 24 gives 25, and this resets it to 24. A
		// Submit handled before that OnGUI call matches no case and does nothing.
		if (selectedIndex < 0)
		{
			selectedIndex = 0;
		}
		if (selectedIndex >= count)
		{
			selectedIndex = count - 1;
		}
		GUILayout.EndArea();
	}

	public void ItemNext()
	{
		// No bounds here; OnGUI clamps.
		++selectedIndex;
	}
	public void ItemPrev()
	{
		--selectedIndex;
	}

}
