/*
 * Shared setup for adventure-stage mission windows. MissionSystemBase.Initialize calls _Initialize
 * after it has set mCourseParam and mWindowGUI. _Initialize writes the course title, then the star
 * total, then calls the virtual _InitializeDisplay so subclasses can add their own display. The
 * star total goes through DisplayStarVal and is the sum of GainedStarNum over the records of every
 * course in every area whose advAreaId is 2 or more.
 */
using UnityEngine;
using DORLABEX;
using System.Linq;

namespace UI
{
	/// <summary>
	///  冒険ステージ用ミッションシステム共通機能クラス
	/// </summary>
	public class AdventureMissionSystemBase : MissionSystemBase
	{
		/// <summary>
		///  初期化処理
		/// </summary>
		protected override void _Initialize()
		{
			_InitializeCourseName();
			_InitializeStar();
            // Runs last, so subclass display code sees the title and the star total already set.
            _InitializeDisplay();
        }

        /// <summary>
        /// 表示リソースの初期化
        /// </summary>
        protected virtual void _InitializeDisplay()
        {
        }

		/// <summary>
		///  コース名表示の初期化処理
		/// </summary>
		private void _InitializeCourseName()
		{
			// The shown area number is one less than advAreaId, so advAreaId 3 with advAreaSubId 2
			// is titled "2-2".
			string courseText = ( mCourseParam.advAreaId - 1 ).ToString() + "-" + mCourseParam.advAreaSubId.ToString();
			// コース名書き換え
			mWindowGUI.GetGUI( "CourseTitle" ).SetText( courseText );
		}

		/// <summary>
		///  星表示の初期化処理
		/// </summary>
		private void _InitializeStar()
		{
			GameTuningParam tunParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameTuningParamAdvArea[] advAreaList = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
			GameRecords records = Singleton<QuestController>.Instance.GetGameRecords();
			int succesStarNum = 0;
			// Areas with advAreaId below 2 are skipped, so their courses add nothing to the total.
			foreach( GameTuningParamAdvArea iArea in advAreaList.Where( iArea => { return iArea.advAreaId >= 2; } ) )
			{
				foreach( GameTuningParamCource iCource in tunParam.GetTuningParamCourceTableOfAdvArea( iArea.advAreaId ) )
				{
					// Stars are read from the saved records by course id, so the total covers each
					// course in those areas, not just the current one.
					GameRecords.AdvParam param = records.GetAdvParam( iCource.courceId );

					// 獲得した星数を足す
					succesStarNum += param.GainedStarNum;
				}
			}

			// 星数の指定
			DisplayStarVal = succesStarNum;
		}
	}
}
