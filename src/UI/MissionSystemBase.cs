/*
 * Base class for mission windows. Initialize, called with the course settings, caches the Window
 * GUI and its star-total label. It then collects MissionItem components named Mission0, Mission1
 * and so on until a name is missing, and initializes each one. Next it activates max stars times
 * multiplier course star slots, marking those below the previously earned star count as got.
 * Finally it calls the virtual _Initialize so subclasses can build on the collected items and
 * course settings.
 */
using UnityEngine;
using System.Collections.Generic;
using DORLABEX;
using System.Linq;


namespace UI
{
	/// <summary>
	///  ミッションシステム共通クラス
	/// </summary>
     public class MissionSystemBase : MonoBehaviour
     {
        /// <summary>
        /// Assigned in Initialize before _Initialize runs, so subclasses can read it there.
        /// </summary>
        protected    GameTuningParamCource           mCourseParam;           ///< コースの設定値
        protected    DLGUI                           mWindowGUI;             ///< ウィンドウ
        protected    DLGUI                           mStarValGUI;            ///< 星表示
        protected    List<MissionItem>               mMissionItemList = new List<MissionItem>();         ///< ミッションリスト
        /// <summary>
        /// Holds each course star slot activated in Initialize, in index order.
        /// </summary>
        protected    List<DLGUI>                     mCourseStarGUIList = new List<DLGUI>();           ///< コース星表示リスト
        private      int                             mDisplayStarVal;        ///< 表示星数

        /// <summary>
        /// 初期化
        /// </summary>
        ///  @param[in] iCourseParam    コースの設定値
		public void Initialize( GameTuningParamCource iCourseParam )
		{
            // Window
			mWindowGUI = this.GetGUI( "Window" );
			// DisplayStarVal writes to this label, so it must be fetched before the total is reset
			// to 0.
			mStarValGUI = mWindowGUI.GetGUI( "SumStarGroup/Text" );
			DisplayStarVal = 0;
            mCourseParam = iCourseParam;

			DLGUI missionGUI = mWindowGUI.GetGUI( "MissionGroup" );
			int index = 0;
			// The search stops at the first missing index, so a gap such as Mission0 then Mission2
			// yields only Mission0.
			while ( true )
			{
                // ミッションアイテムの検索
				GameObject obj = missionGUI.FindObject( "Mission" + index.ToString() );
				if ( obj == null )
				{
					break;
				}

                // 取得、初期化、保存
				MissionItem missionItem = obj.GetComponent<MissionItem>();
                // Each item is initialized here, so items from GetMissionItem are ready to use.
                missionItem.Initialize();
				mMissionItemList.Add( missionItem );

                // 次のアイテムへ
				index++;
			}

            // スター空の作成
            int maxStarNum;
            int starMag;
            int beforeStarNum = Singleton<QuestController>.Instance.GetBeforeStarNum();
            Singleton<QuestController>.Instance.GetRewardStarMaxNumAndMag( iCourseParam.courceId, out maxStarNum, out starMag );

            DLGUI starListGUI = mWindowGUI.GetGUI( "CourseStarGroup" );
            // The slot count is max stars times multiplier, so 3 and 2 activate Star0 to Star5.
            foreach( int iIndex in Enumerable.Range( 0, maxStarNum * starMag ) )
            {
                // 対象となるスター
                DLGUI targetStarGUI = starListGUI.GetGUI( "Star{0}", iIndex);
                targetStarGUI.Active = true;

                // 取得状態によってON/OFF
                bool isClear = iIndex < beforeStarNum;
                targetStarGUI.GetGUI( "None" ).Active = !isClear;
                targetStarGUI.GetGUI( "Get" ).Active = isClear;
                targetStarGUI.GetGUI( "New" ).Active = false;

                mCourseStarGUIList.Add( targetStarGUI );
            }

            // Runs last so subclasses see the items, star slots and course settings already in
            // place.
            _Initialize();
        }

        /// <summary>
        ///  ミッションアイテムの取得
        /// </summary>
        /// @param[in] iItemIndex		取得したいミッションアイテムのインデックス
        public MissionItem GetMissionItem( int iItemIndex )
        {
            // An index outside 0 to count minus 1 throws.
            return mMissionItemList[iItemIndex];
        }

        /// <summary>
        ///  ミッションアイテムの数を取得
        /// </summary>
        public int GetMissionItemVal()
        {
            return mMissionItemList.Count;
        }

        /// <summary>
        /// 文字以外の初期化用の関数
        /// </summary>
        protected virtual void _Initialize()
        {
        }

        /// <summary>
        /// 獲得星数の表示の指定
        /// </summary>
        public int DisplayStarVal
        {
            set
            {
                mDisplayStarVal = value;
                // The setter updates both the field and the label, so assigning is how the shown
                // total changes.
                mStarValGUI.SetText(value);
            }
            get { return mDisplayStarVal; }
        }
    }
}
