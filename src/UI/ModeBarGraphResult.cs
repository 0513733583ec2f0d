/*
 * Builds the result screen's bar graph. It draws one stacked bar per fruit log segment of the
 * play, plus the segment up to the current score, each split into cookie, fruit and ghost parts.
 * When the bonus applies it adds a stacked bar for remaining lives and bombs. _InitializeData sets
 * the bonus flag that the grid-size overrides and the bar layout read, and mGraphSystem converts
 * scores into bar heights. Cancel ends the mode and opens the line graph result; any other ending
 * posts a ResultEnd event.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PCE2.Define;
using DORLABEX;
using HumanInput;


namespace UI
{
	public class ModeBarGraphResult : ModeGraphResultBase
	{
		/// <summary>
		/// Axis choice for peak segment scores up to 500000: the first entry whose key exceeds the
		/// peak supplies the step for six grid lines.
		/// </summary>
		private readonly List<KeyValuePair<int, int>> ScoreBorderPairList = new List<KeyValuePair<int, int>>
		{
			// KeyValue => 基点線の値, Value => 基点線のインターバル.

			new KeyValuePair<int, int>(50000,  10000),
			new KeyValuePair<int, int>(100000, 20000),
			new KeyValuePair<int, int>(150000, 30000),
			new KeyValuePair<int, int>(200000, 40000),
			new KeyValuePair<int, int>(250000, 50000),
			new KeyValuePair<int, int>(300000, 60000),
			new KeyValuePair<int, int>(350000, 70000),
			new KeyValuePair<int, int>(400000, 80000),
			new KeyValuePair<int, int>(450000, 90000),
			new KeyValuePair<int, int>(500000, 100000),
		};

		/// <summary>
		/// When true, an extra grid column and a bonus bar are added.
		/// </summary>
		private bool mBonusFlg = false;
		/// <summary>
		/// Set only by the CANCEL handler; _Terminate uses it to choose between returning to the
		/// line graph and ending the result.
		/// </summary>
		private bool mCancelFlg = false;


		// 初期化.
		protected override IEnumerator _Initialize()
		{
			mLineFlg = false;

			yield return StartCoroutine(base._Initialize());

			_InitializeScore();
			_InitializeBarGraph();

			// カンセルイベント.
			mLevelInputProcMap.Add(SystemInputLabel.CANCEL, () => {
				// On CANCEL the bottom-left button plays its decide effect, the flag records the
				// cancel for _Terminate, and End(true) closes the mode.
				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
				mCancelFlg = true;
				End(true);
			});
		}


		protected override IEnumerator _BeginScene()
		{
			if (Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.NONE)
			{
				// During a replay the bottom-center button text is grayed.
				mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_CENTER, 0.3f);
			}

			yield return StartCoroutine(_FadeInFilter(0.4f));

			mBaseGUI.SetAlpha(1.0f);
		}


		// シーン終了.
		protected override IEnumerator _EndScene()
		{
			yield return StartCoroutine(base._EndScene());

			yield return 0;
		}


		// 解放.
		protected override IEnumerator _Terminate()
		{
			if (mCancelFlg)
			{
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeLineGraphResult>(null);
			}
			else
			{
				ModeManager.SEventParam event_param = new ModeManager.SEventParam();
				event_param.type = ModeManager.EventType.ResultEnd;
				SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref event_param);
			}

			yield return 0;
		}


		protected override void _InitializeData()
		{
			// The bonus needs play info, a CLEARED result and at least one remaining bomb or life;
			// a run with neither shows no bonus bar.
			mFadeOutFlg = true;

			// ボーナス判定.
			mBonusFlg = mPlayInfo != null
						&& GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED
						&& (mPlayInfo.BombStock > 0 || mPlayInfo.Zanki > 0);
		}


		protected override int _GetFruitsGridVal()
		{
			// At least nine columns, or the log count plus two. For example, 3 logs give 9, 8 logs
			// give 10, and 8 logs with the bonus give 11.
			int lGridVal = Mathf.Max(9, mPlayInfo.ScoreMng.ScoreLogListByFruit.Count + 2);

			if (mBonusFlg)
			{
				lGridVal++;
			}

			return lGridVal;
		}


		protected override List<int> _GetScoreGridList()
		{
			List<int> lScoreGridList = new List<int>();

			// スコアチェック.
			int lCheckScore = 0;
			int lLastScore = 0;
			// Fruit log scores are cumulative, so the peak is the largest gain between consecutive
			// logs. It also covers the gain from the last log to the current score and, when the
			// bonus applies, the bonus total.
			foreach (var lInfo in from iFruitsLog
									in mPlayInfo.ScoreMng.ScoreLogListByFruit
								  select iFruitsLog.GetScoreInfo())
			{
				// スコア.
				int lScore = (int)lInfo.Cookie + (int)lInfo.Fruit + (int)lInfo.Ghost;
				int lDiff = lScore - lLastScore;
				if (lCheckScore < lDiff)
				{
					lCheckScore = lDiff;
				}
				lLastScore = lScore;
			}
			{
				// 現在のスコア.
				GamePlayScore.ScoreInfo lInfo = mPlayInfo.ScoreMng.Score;

				// スコア.
				int lScore = (int)lInfo.Cookie + (int)lInfo.Fruit + (int)lInfo.Ghost;
				int lDiff = lScore - lLastScore;
				if (lCheckScore < lDiff)
				{
					lCheckScore = lDiff;
				}
				lLastScore = lScore;
			}
			if (mBonusFlg)
			{
				// ボーナス.
				int lScore = (int)(mPlayInfo.ScoreMng.Score.Zanki + mPlayInfo.ScoreMng.Score.BombStock);
				if (lCheckScore < lScore)
				{
					lCheckScore = lScore;
				}
			}

			// グラフキーデータ作成.
			if (ScoreBorderPairList[ScoreBorderPairList.Count - 1].Key < lCheckScore)
			{
				// Peaks above 700000 get five lines at 200000 steps, up to 1000000. Otherwise the
				// step is 100000 with seven lines, or eight above 600000; for example, a peak of
				// 650000 gives lines from 100000 to 800000.
				int lInterval = 200000;
				int lNum = 4;
				if (lCheckScore <= 700000)
				{
					lInterval = 100000;
					lNum = lCheckScore > 600000 ? 7 : 6;
				}
				foreach (int i in Enumerable.Range(1, lNum + 1))
				{
					lScoreGridList.Add(i * lInterval);
				}
			}
			else
			{
				int lFindIndex = Mathf.Min(ScoreBorderPairList.FindIndex(delegate (KeyValuePair<int, int> iPair) {
					return iPair.Key > lCheckScore;
				}), ScoreBorderPairList.Count);
				if (lFindIndex == -1)
				{
					lFindIndex = ScoreBorderPairList.Count - 1;
				}
				KeyValuePair<int, int> lPair = ScoreBorderPairList[lFindIndex];
				foreach (int i in Enumerable.Range(1, 6))
				{
					lScoreGridList.Add(i * lPair.Value);
				}
			}

			return lScoreGridList;
		}


		// ゲーム情報のセット.
		private void _InitializeScore()
		{
			GamePlayScore.ScoreInfo iScoreInfo = mPlayInfo.ScoreMng.Score;

			DLGUI lHeadGroup = mBaseGUI.GetGUI("OtherGroup");

			// 総合スコア.
			DLGUI lTotalGroup = lHeadGroup.GetGUI("TotalScoreGroup");
			DLGUI lTotalScore = lHeadGroup.GetGUI("TotalScoreGroup/Score");
			lTotalScore.SetText(iScoreInfo.Total.NumberFormat());

			// The total group is 20 plus the label width plus the score text width, so it widens
			// with longer numbers.
			float lWidth = 20.0f;
			lWidth += lHeadGroup.GetGUI("TotalScoreGroup/Label").Components.Text.preferredWidth;
			lWidth += lTotalScore.Components.Text.preferredWidth;
			lTotalGroup.SetWidth(lWidth);

			// スコア内訳.
			DLGUI lScoreGroup = lHeadGroup.GetGUI("ScoreGroup");
			long[] lScoreList = new long[] {
				iScoreInfo.Cookie,
				iScoreInfo.Fruit,
				iScoreInfo.Ghost,
				iScoreInfo.Zanki + iScoreInfo.BombStock,
			};
			string[] lNameList = new string[] {
				"DotGroup",
				"FruitsGroup",
				"GhostGroup",
				"BonusGroup",
			};
			// Groups sit left to right, each 88 plus its text width wide, with 16 between them.
			// For example, four 60-wide texts bring lPosX to 656, below the 1050 limit.
			float lPosX = 0.0f;
			foreach (int i in Enumerable.Range(0, 4))
			{
				DLGUI lGroup = lScoreGroup.GetGUI(lNameList[i]);
				lGroup.SetPositionX(lPosX);

				DLGUI lScore = lGroup.GetGUI("Score");
				lScore.SetText(lScoreList[i].NumberFormat());

				float lScoreWidth = 88.0f + lScore.Components.Text.preferredWidth;
				lGroup.SetWidth(lScoreWidth);

				lPosX += lScoreWidth + 16.0f;
			}

			// 総合スコアを下にずらす && 文字が枠から飛び出すことを防ぐ.
			if (lPosX > 1050.0f)
			{
				// Past 1050 the total score group is lowered by 40.
				lTotalGroup.SetPositionY(lTotalGroup.GetPositionY() - 40.0f);
			}

			// 最後のスコアグリッドラインを消す.
			GameObject lLastScoreGridLine = mGraphSystem.ScoreLabelObjectList[0];
			lLastScoreGridLine.ToGUI().SetAlpha(0.0f);
		}


		private void _InitializeBarGraph()
		{
			// バーのリストを作成.
			List<GameObject> lBarList = _CreateBarGraphObjectList();

			// 最後のフルーツグリッドラインを消す.
			GameObject lLastFruitsGridLine = mGraphSystem.FruitsGridObjectList[mGraphSystem.FruitsGridObjectList.Length - 1];
			lLastFruitsGridLine.ToGUI().SetAlpha(0.0f);

			// ボーナスアイコンを追加.
			if (mBonusFlg)
			{
				lBarList.Add(_CreateBonusGraphObject());
			}

			// バーを配置.
			float lGridWidth = mGraphSystem.GetFluitsGridWidth();
			// Bars start one grid width in, and each slot, filler or not, advances by one grid
			// width, so bar i sits at (i+1) grid widths. The bonus bar is appended after the
			// padding, so with eight or fewer bars it lands in the ninth slot.
			float lPosX = lGridWidth;
			DLGUI lGraphGroup = mGraphSystem.OuterGroupObject.ToGUI();

			foreach (int i in Enumerable.Range(0, lBarList.Count))
			{
				GameObject lBar = lBarList[i];
				// Null fillers create nothing but still take up a slot.
				if (lBar != null)
				{
					lBar.name = "Bar" + i.ToString();
					lGraphGroup.AddChild(lBar);

					lBar.ToGUI().SetPosition(lPosX, 0.0f);
				}

				lPosX += lGridWidth;
			}
		}


		// バーを作成.
		private List<GameObject> _CreateBarGraphObjectList()
		{
			List<GameObject> lBarList = new List<GameObject>();

			// スコア.
			{
				// Previous cumulative totals, starting at zero so the first bar shows the first
				// log's full score.
				int[] lScoreList = new int[3];	// 0:Cookie/1:Fruit/2:Ghost

				foreach (GamePlayScore.ScoreInfo lInfo in from iFruitsLog
															  in mPlayInfo.ScoreMng.ScoreLogListByFruit
														  select iFruitsLog.GetScoreInfo())
				{
					int[] lSaveScoreList = new int[] {
						(int)lInfo.Cookie,
						(int)lInfo.Fruit,
						(int)lInfo.Ghost,
					};

					// Each bar is the gain since the previous log.
					lBarList.Add(_CreateBar(lSaveScoreList[0] - lScoreList[0],
											lSaveScoreList[1] - lScoreList[1],
											lSaveScoreList[2] - lScoreList[2]));

					lScoreList = lSaveScoreList;
				}

				// 現在のスコア.
				GamePlayScore.ScoreInfo lScoreInfo = mPlayInfo.ScoreMng.Score;
				int[] iScoreList = new int[] {
					(int)lScoreInfo.Cookie,
					(int)lScoreInfo.Fruit,
					(int)lScoreInfo.Ghost,
				};

				lBarList.Add(_CreateBar(iScoreList[0] - lScoreList[0],
										iScoreList[1] - lScoreList[1],
										iScoreList[2] - lScoreList[2]));
			}

			// フィラーを合わせて8個に.
			for (int i = 8 - lBarList.Count; i > 0; --i)
			{
				lBarList.Add(null);   //こうすれば_CreatBarオブジェクトは作られない
			}

			return lBarList;
		}


		public GameObject _CreateBonusGraphObject()
		{
			GameObject lBonusGraph = GameObject.Instantiate(mModeDef.PrefabList[3]);
			DLGUI lBonusGraphTop = lBonusGraph.ToGUI();
			GameTuningParam lGameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			float lPosY = 0;

			//１UP
			foreach (int i in Enumerable.Range(0, mPlayInfo.Zanki))
			{
				int lScore = lGameTuningParam.GetZankiBonusScore(i);
				float lBarLength = mGraphSystem.GetScorePosition(lScore);
				GameObject lBonusObject = GameObject.Instantiate(mModeDef.PrefabList[1]);
				lBonusObject.name = "Zanki" + i.ToString();
				lBonusGraphTop.AddChild(lBonusObject);
				DLGUI lBonusPart = lBonusObject.ToGUI();
				lBonusPart.SetPositionY(lPosY);
				lBonusPart.SetHeight(lBarLength);

				lPosY += lBarLength;
			}

			//Bombプレハブをスクロール画面内に（GameObject.Instantiateで）動的生成 ＋足し算
			foreach (int i in Enumerable.Range(0, mPlayInfo.BombStock))
			{
				int lScore = lGameTuningParam.GetBombStockBonusScore(i);
				float lBarLength = mGraphSystem.GetScorePosition(lScore);
				GameObject lBonusObject = GameObject.Instantiate(mModeDef.PrefabList[2]);
				lBonusObject.name = "Bomb" + i.ToString();
				lBonusGraphTop.AddChild(lBonusObject);
				DLGUI lBonusPart = lBonusObject.ToGUI();
				lBonusPart.SetPositionY(lPosY);
				lBonusPart.SetHeight(lBarLength);

				lPosY += lBarLength;
			}

			// 新しいグリッドに生やしちゃう
			int lLastIdx = mGraphSystem.FruitsGridObjectList.Length - 2;
			DLGUI lFruits = mGraphSystem.FruitsGridObjectList[lLastIdx].ToGUI().GetGUI("Fruits");
			lFruits.SetSize(new Vector2(84, 48));
			lFruits.SetImage(mModeDef.ImageList[0]);
			lFruits.SetPositionY(lFruits.GetPositionY() - 8);

			return lBonusGraph;
		}


		private GameObject _CreateBar(int iCookieScore, int iFruitsScore, int iGhostScore)
		{
			GameObject lBar = GameObject.Instantiate(mModeDef.PrefabList[0]);

			float lPosY = 0.0f;

			int[] lScoreList = new int[] {
				iCookieScore,
				iFruitsScore,
				iGhostScore,
			};
			string[] lNameList = new string[] {
				"CookieGroup",
				"FruitsGroup",
				"GhostGroup",
			};
			foreach (int i in Enumerable.Range(0, 3))
			{
				DLGUI lInfoGroup = new DLGUI(lBar, lNameList[i]);
				// Parts that are zero or negative are hidden and do not raise lPosY. For example,
				// scores 0, 300 and 500 hide the cookie part, put fruit at 0 and stack ghost on
				// top of fruit's height.
				if (lScoreList[i] > 0)
				{
					lInfoGroup.SetPositionY(lPosY);

					float lBarLength = mGraphSystem.GetScorePosition(lScoreList[i]);
					lInfoGroup.SetHeight(lBarLength);

					lPosY += lBarLength;
				}
				else
				{
					lInfoGroup.Active = false;
				}
			}

			return lBar;
		}


		// 戦略パターン.
		protected override string PrefabName
		{
			get { return "ModeBarGraphResult"; }
		}

		protected override string PrefabPath
		{
			get { return "Score/Result/Prefabs/ModeBarGraphResult"; }
		}
	}
}
