/*
 * A mission panel for tutorial missions. _Initialize first sets the star total and then fills the
 * display. The star total adds GainedStarNum from the game records for each course in the
 * adventure areas with id 0 or 1. The display fills up to three mission items from the goal's
 * expressions, hides unused items and sets the title.
 */
using System;
using System.Linq;
using UnityEngine;
using DORLABEX;
using XMLScript;

namespace UI
{
    /// <summary>
    /// Tutorial任務のミッションシステム
    /// </summary>
    public class TutorialMissionSystem : MissionSystemBase
    {
        // 初期化
        protected override void _Initialize()
        {
            // 星の初期化
            this._InitializeStar();

            // ディスプレイの初期化
            this._InitializeDisplay();
        }

        // 星の初期化
        private void _InitializeStar()
        {
            // ゲームチューニングパラメータ
            GameTuningParam lGameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            // アドベンチャーエリア
            GameTuningParamAdvArea[] lGameTuningParamAdvAreaArray = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
            // 現在のゲーム内での記録
            GameRecords lRecords = Singleton<QuestController>.Instance.GetGameRecords();
            // 獲得星数
            int lGainedStarNum = 0;

            // エリア1-2を反復
            foreach (GameTuningParamAdvArea lGameTuningParamAdvArea in lGameTuningParamAdvAreaArray.Where(iArea => (iArea.advAreaId == 0) || (iArea.advAreaId == 1)))
            {
                // コース
                GameTuningParamCource[] lGameTuningParamCourseArray = lGameTuningParam.GetTuningParamCourceTableOfAdvArea(lGameTuningParamAdvArea.advAreaId);
                // コースを反復
                foreach (GameTuningParamCource lGameTuningParamCourse in lGameTuningParamCourseArray)
                {
                    // 該当コースの記録
                    GameRecords.AdvParam lParam = lRecords.GetAdvParam(lGameTuningParamCourse.courceId);
                    // Stars from each course in both areas are summed. For example, two areas with
                    // three courses each at 2 stars give 12.
                    lGainedStarNum += lParam.GainedStarNum;
                }
            }

            // 獲得星数を設定
            this.DisplayStarVal = lGainedStarNum;    
        }

        // ディスプレイの初期化
        private void _InitializeDisplay()
        {
            // ミッション内容の取得
            MissionGoal lMissionGoal = Singleton<QuestController>.Instance.GetMissionGoal();

            // 内容とその達成状況
            int lExpressionsNum = lMissionGoal.Expressions.Length;

            // There are always three item slots, so expressions beyond the third are not shown.
            for (int i = 0; i < 3; i++)
            {
                MissionItem lMissionItem = this.mMissionItemList[i];

                if (i < lExpressionsNum)
                {
                    lMissionItem.SetNo(i + 1);
                    string lMissionText = lMissionGoal.Expressions[i].ToString();
                    // The emphasize tags are removed from the expression text before it is
                    // displayed.
                    lMissionText = lMissionText.Replace("<emphasize>", string.Empty);
                    lMissionText = lMissionText.Replace("</emphasize>", string.Empty);
                    lMissionItem.SetMissionText(lMissionText, true);
                }
                else
                {
                    // Slots without an expression are hidden. With two expressions, the third item
                    // is switched off.
                    DORLABEX.Extensions.ToGUI(lMissionItem.gameObject).Active = false;
                }
            }

            // ミッションタイトルの設定
            DLGUI lMissionTitleGUI = this.mWindowGUI.GetGUI("MissionTitle");
            // The title comes from the mission goal itself rather than from a localization key.
            lMissionTitleGUI.Components.Text.SetText(lMissionGoal.GetTitleString());
        }
    }
}
