/*
 * Boss-stage mission window that fills the first three mission items. It numbers them 1 to 3 and
 * gives them 1, 2 and 3 times the course's reward multiplier in stars. Items 1 and 2 get a
 * localized text built from goalValue2 or goalValue3, and item 0 keeps its existing text.
 */
using UnityEngine;
using DORLABEX;
using System.Linq;

namespace UI
{
	/// <summary>
	///  ボスステージ用ミッションシステムクラス
	/// </summary>
	public class BossMissionSystem : AdventureMissionSystemBase
	{
		/// <summary>
		///  表示リソースの初期化
		/// </summary>
		protected override void _InitializeDisplay()
		{
			// 最大星数とか
			int rewardStarNum;
			int magNum;
			int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			Singleton<QuestController>.Instance.GetRewardStarMaxNumAndMag( courceId, out rewardStarNum, out magNum );

			MultiLanguageTextManager mulManager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

			// Needs at least three mission items collected by the base Initialize; with fewer, the
			// list index throws.
			foreach( int iIndex in Enumerable.Range( 0, 3 ) )
			{
				MissionItem iItem = mMissionItemList[iIndex];
				if( iIndex > 0 )
				{
					int goalValue = iIndex == 1 ? mCourseParam.goalValue2 : mCourseParam.goalValue3;
					iItem.SetMissionText( mulManager.GetText( "ADV_RD_BossMission2", goalValue.ToString() ), true );
				}
				iItem.SetNo( iIndex + 1 );
				// With magNum 2 the three items show 2, 4 and 6 stars.
				iItem.SetStarVal( ( iIndex + 1 ) * magNum );
			}
		}
	}
}
