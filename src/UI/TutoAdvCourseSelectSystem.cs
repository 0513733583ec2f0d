/*
 * Builds and runs a course-select screen made of areas, each a hidden group of course icons, with
 * one area and one course selected at a time. Initialize caches the arrow, frame and two
 * info-panel GUIs, so it must run before ChangeArea or any frame method. Each AddArea call appends
 * an AreaInfo holding one CourseInfo per course, built from tuning data, save records and the
 * unlock list. ChangeArea shows one area, updates the arrows and moves the frame into it, then
 * calls ChangeCourse, which cross-fades the two info panels.
 */
using UnityEngine;
using DORLABEX;
using System.Collections.Generic;
using System;
using System.Linq;
using XInputDotNetPure;

namespace UI
{
	public class TutoAdvCourseSelectSystem : MonoBehaviour
	{
		/// <summary>
		/// One entry per AddArea call. AreaGroupGUI is the root that ChangeArea shows or hides, and
		/// FrameGroupGUI is where the shared frame is reparented.
		/// </summary>
		public class AreaInfo
		{
			public int AreaID;
			public DLGUI AreaGroupGUI;
			public DLGUI FrameGroupGUI;
			public List<CourseInfo> CourseList = new List<CourseInfo>();
		}

		/// <summary>
		/// Holds a course's tuning data, display name, star counts and the icon parts AddArea wired
		/// up; selection code reads name, position and thumbnail ID from here.
		/// </summary>
		public class CourseInfo
		{
			public GameTuningParamCource Course;
			public string CourseName;
			public Vector2 Position;
			public GameObject CourseIconObject;
			public int MaxStarVal;
			public int StarVal;
			public bool Lock;
			public int ThumbnailID;
			
			public DLGUI IconGUI;
			public DLGUI NewGUI;
			public DLGUI LockGUI;
		}

		/// <summary>
		/// Instantiated once per course. AddArea expects it to contain IconGroup with Icon, New and
		/// Lock children, and StarGroup with Star0 to Star5, each holding None and Get.
		/// </summary>
		public GameObject IconItemPrefab;
		/// <summary>
		/// Called once per course with the course and its lock flag to pick the icon sprite, so it
		/// must be assigned before AddArea runs.
		/// </summary>
		public Func<GameTuningParamCource, bool, Sprite> IconImageGetter;

		private BlurDummy mBlurDummy;
		private float mCourseInfoBasePosition;
		private DLGUI mFrameGUI;
		/// <summary>
		/// Both indices start at -1 for no selection. GetCourseVal(), MoveFrame, ResetFramePosition
		/// and GetSelectCourseInfo index with them, so they need a prior ChangeArea.
		/// </summary>
		private int mSelectAreaIndex = -1;
		private int mSelectCourseIndex = -1;
		private List<AreaInfo> mAreaList = new List<AreaInfo>();
		private Dictionary<int, Sprite> mThumbnailMap = new Dictionary<int, Sprite>();
		/// <summary>
		/// Slot 0 is the panel showing the current course. Slot 1 is the swap panel that
		/// ChangeCourse fills with the previous course and fades out.
		/// </summary>
		private DLGUI[] mCourseInfoGroupGUIList = new DLGUI[2];
		private DLGUI[] mArrowGUIList = new DLGUI[2];

		#region プロパティ

		public int AreaVal { get { return mAreaList.Count; } }
		public int SelectAreaIndex { get { return mSelectAreaIndex; } }
		public int SelectCourseIndex { get { return mSelectCourseIndex; } }
		#endregion

		#region メソッド

		public void Initialize()
		{
			DLGUI arrowGroupGUI = this.GetGUI("AreaArrowGroup");
			mArrowGUIList[0] = arrowGroupGUI.GetGUI("LeftArrow");
			mArrowGUIList[0].Active = false;
			mArrowGUIList[1] = arrowGroupGUI.GetGUI("RightArrow");
			mArrowGUIList[1].Active = false;

			mCourseInfoGroupGUIList[0] = this.GetGUI("CourseInfoGroup");
			mCourseInfoBasePosition = mCourseInfoGroupGUIList[0].GetPositionX();
			mCourseInfoGroupGUIList[1] = this.GetGUI("SwapCourseInfoGroup");
			mCourseInfoGroupGUIList[1].Active = true;
			mCourseInfoGroupGUIList[1].SetAlpha(0.0f);

			mFrameGUI = this.GetGUI("CourseListGroup/Frame");
			KickScaler imageScaler = mFrameGUI.FindObject("Image").GetComponent<KickScaler>();
			imageScaler.Play(0.1f, new Vector2(1.1f, 1.1f));

			//フレーム用ぼかし情報を取得
			mBlurDummy = mFrameGUI.GameObject.GetComponent<BlurDummy>();
		}

		public void AddArea(int iAreaID, Dictionary<int, Vector2> iCourseMap, bool iTutorial)
		{
			const string AreaGroupName = "AreaGroup";

			GameObject areaObject = new GameObject(AreaGroupName + mAreaList.Count, new Type[] { typeof(RectTransform) });
			DLGUI areaGroupGUI = areaObject.ToGUI();

			this.GetGUI("CourseListGroup/CourseList").AddChild(areaObject);
			areaGroupGUI.RectTransform.anchorMin = Vector2.zero;
			areaGroupGUI.RectTransform.anchorMax = Vector2.one;
			areaGroupGUI.RectTransform.pivot = Vector2.zero;
			areaGroupGUI.RectTransform.sizeDelta = Vector2.zero;
			areaGroupGUI.Active = false;

			//引き算用DLGUI作成
			GameObject bgIconObject = new GameObject("BGIconGroup", new Type[] { typeof(RectTransform) });
			DLGUI bgIconGroupGUI = bgIconObject.ToGUI();
			areaGroupGUI.AddChild(bgIconObject);
			bgIconGroupGUI.RectTransform.anchorMin = Vector2.zero;
			bgIconGroupGUI.RectTransform.anchorMax = Vector2.one;
			bgIconGroupGUI.RectTransform.pivot = Vector2.zero;
			bgIconGroupGUI.RectTransform.sizeDelta = Vector2.zero;

			GameObject frameObject = new GameObject("FrameGroup", new Type[] { typeof(RectTransform) });
			DLGUI frameGroupGUI = frameObject.ToGUI();
			areaGroupGUI.AddChild(frameObject);
			frameGroupGUI.RectTransform.anchorMin = Vector2.zero;
			frameGroupGUI.RectTransform.anchorMax = Vector2.one;
			frameGroupGUI.RectTransform.pivot = Vector2.zero;
			frameGroupGUI.RectTransform.sizeDelta = Vector2.zero;

			GameObject iconObject = new GameObject("IconGroup", new Type[] { typeof(RectTransform) });
			DLGUI iconGroupGUI = iconObject.ToGUI();
			areaGroupGUI.AddChild(iconObject);
			iconGroupGUI.RectTransform.anchorMin = Vector2.zero;
			iconGroupGUI.RectTransform.anchorMax = Vector2.one;
			iconGroupGUI.RectTransform.pivot = Vector2.zero;
			iconGroupGUI.RectTransform.sizeDelta = Vector2.zero;

			//リストに登録
			AreaInfo areaInfo = new AreaInfo();
			areaInfo.AreaID = iAreaID;
			areaInfo.AreaGroupGUI = areaGroupGUI;
			areaInfo.FrameGroupGUI = frameGroupGUI;
			mAreaList.Add(areaInfo);

			//アンロック情報を取得
			List<int> lockInfo = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords().LocksOption.CourseLockList;

			QuestController questController = Singleton<QuestController>.Instance;
			GameRecords record = questController.GetGameRecords();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			MultiLanguageTextManager mltManager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			//コース名の情報を作っとく
			string areaName = iTutorial ? string.Empty : string.Format("{0}-", mAreaList.Count);

			const string ThumbnailPath = "UI/OutGame/Adventure/CourseSelect/Images/Thumbnail/";
			foreach (var iCoursePair in iCourseMap)
			{
				GameObject courseIconObject = GameObject.Instantiate(IconItemPrefab);
				courseIconObject.name = "Course" + iCoursePair.Key;
				iconGroupGUI.AddChild(courseIconObject);
				courseIconObject.ToGUI().SetPosition(iCoursePair.Value);

				DLGUI courseIconGroupGUI = courseIconObject.FindObject("IconGroup").ToGUI();

				//コース情報・記録
				GameTuningParamCource course = gameTuningParam.GetTuningParamCource(iCoursePair.Key);
				GameRecords.AdvParam courseRecord = record.GetAdvParam(iCoursePair.Key);

				//コース情報を作る
				CourseInfo courseInfo = new CourseInfo();
				courseInfo.Course = course;
				if (iTutorial)
				{
					XMLScript.MissionGoal missionGoal = questController.FindMissionGoal(course.missionGoalId);
					courseInfo.CourseName = mltManager.GetText(missionGoal.Title);
				}
				else
				{
					// areaName was built after this area joined mAreaList, so the first area added
					// gets the prefix "1-", and a course with advAreaSubId 3 is named "1-3".
					courseInfo.CourseName = areaName + course.advAreaSubId;
				}
				courseInfo.Position = iCoursePair.Value;
				courseInfo.CourseIconObject = courseIconObject;
				courseInfo.StarVal = courseRecord == null ? 0 : courseRecord.GainedStarNum;
				int starMaxBase;
				int starMaxMagnification;
				questController.GetRewardStarMaxNumAndMag(courseInfo.Course.courceId, out starMaxBase, out starMaxMagnification);
				courseInfo.MaxStarVal = starMaxBase * starMaxMagnification;
				
				courseInfo.Lock = !courseInfo.Course.IsUnlock();
				courseInfo.ThumbnailID = courseInfo.Course.saThumbnailId;
				areaInfo.CourseList.Add(courseInfo);

				// Resources.Load returns null when nothing is at the path, and that null is still
				// stored, so the key exists for ChangeCourse's lookup.
				if (!mThumbnailMap.ContainsKey(courseInfo.ThumbnailID))
				{
					string path = ThumbnailPath + string.Format("adv{0}_0", courseInfo.ThumbnailID);
					Sprite thumbnail = Resources.Load<UnityEngine.Sprite>(path);
					mThumbnailMap.Add(courseInfo.ThumbnailID, thumbnail);
				}

				// Parsed as (IsCheckUnlock && !iTutorial) ? ... : true, so only non-tutorial
				// courses that need the check depend on CourseLockList; all others count as
				// unlocked.
				bool unlock = courseInfo.Course.IsCheckUnlock() && !iTutorial ? lockInfo.Exists(iCourseID => iCourseID == iCoursePair.Key) : true;
				bool playFlag = courseRecord != null && courseRecord.PlayCount != 0;

				//アイコンを作る
				courseInfo.IconGUI = courseIconGroupGUI.GetGUI("Icon");
				courseInfo.IconGUI.SetImage(IconImageGetter(course, courseInfo.Lock));
				courseInfo.IconGUI.SetParent(bgIconObject, true);
				courseInfo.NewGUI = courseIconGroupGUI.GetGUI("New");
				// New shows only for a course that is not locked, counts as unlocked, and has no
				// record or a PlayCount of 0; once played, New hides.
				courseInfo.NewGUI.Active = !courseInfo.Lock && !playFlag && unlock;
				courseInfo.LockGUI = courseIconGroupGUI.GetGUI("Lock");
				// Example: a non-tutorial course that needs the check, is absent from
				// CourseLockList and was never played shows Lock even when Course.IsUnlock() is
				// true.
				courseInfo.LockGUI.Active = courseInfo.Lock || (!unlock && !playFlag);

				//星の数入れる
				DLGUI starGroupGUI = courseIconObject.FindObject("StarGroup").ToGUI();
				const int RotateNum = 6;
				// Star slots are picked modulo six, starting at Star3 when there are more than
				// three stars. With base 3 and multiplier 2, MaxStarVal is 6 and all six slots
				// show; 3 stars use Star0 to Star2; 4 stars use Star3, Star4, Star5 and Star0. The
				// first StarVal slots get the Get image.
				int starStartIndex = courseInfo.MaxStarVal > 3 ? 3 : 0;
				foreach (int i in Enumerable.Range(0, courseInfo.MaxStarVal))
				{
					int index = (i + starStartIndex) % RotateNum;
					DLGUI starGUI = starGroupGUI.GetGUI("Star{0}", index);
					starGUI.Active = true;
					bool gain = i < courseInfo.StarVal;
					starGUI.GetGUI("None").Active = !gain;
					starGUI.GetGUI("Get").Active = gain;
				}
			}

			//合計星の数を出す
			int starSummary = 0;
			foreach (var iAreaPair in mAreaList)
			{
				foreach (var jCoursePair in iAreaPair.CourseList)
				{
					starSummary += jCoursePair.StarVal;
				}
			}
			// The total covers every area added so far and is rewritten on each AddArea call;
			// areas with 5 and 7 stars show 12 after the second call.
			this.GetGUI("AreaStarGroup/Text").SetText(starSummary);
		}

		public int GetAreaIndex(int iAreaID)
		{
			return mAreaList.FindIndex(iArea => iArea.AreaID == iAreaID);
		}

		public int GetCourseIndex(int iAreaIndex, int iCourseID)
		{
			AreaInfo areaInfo = mAreaList[iAreaIndex];
			return areaInfo.CourseList.FindIndex(iCourse => iCourse.Course.courceId == iCourseID);
		}

		public void ChangeArea(int iAreaIndex, int iCourseIndex)
		{
			//エリアが変更されたら
			if (mSelectAreaIndex != iAreaIndex)
			{
				// Clearing the course index makes the ChangeCourse call below take its
				// first-selection branch, which fills panel 0 without a fade.
				mSelectCourseIndex = -1;
				//以前表示してたグループをオフ
				if (mSelectAreaIndex != -1) { mAreaList[mSelectAreaIndex].AreaGroupGUI.Active = false; }

				//新しいグループをアクティブにしてフレームをつける
				AreaInfo areaInfo = mAreaList[iAreaIndex];
				areaInfo.AreaGroupGUI.Active = true;

				mSelectAreaIndex = iAreaIndex;

				//エリアの増減率から矢印の状態を変えとく
				mArrowGUIList[0].Active = iAreaIndex > 0;
				// With 3 areas, index 0 shows only the right arrow and index 2 only the left.
				mArrowGUIList[1].Active = iAreaIndex < AreaVal - 1;

				//フレームのペアレントを設定する
				mFrameGUI.SetParent(areaInfo.FrameGroupGUI.GameObject, true);
			}

			ChangeCourse(iCourseIndex);
		}

		public void ChangeCourse(int iCourseIndex)
		{
			AreaInfo areaInfo = mAreaList[mSelectAreaIndex];

			// -1 means no course is shown yet in this area, so panel 0 is filled directly.
			// Otherwise the old course goes into panel 1 and fades from 1 to 0, while the new
			// course goes into panel 0 and fades from 0 to 1, both over 0.18 seconds. Repeating
			// the current index still cross-fades.
			if (mSelectCourseIndex == -1)
			{
				CourseInfo courseInfo = areaInfo.CourseList[iCourseIndex];
				DLGUI areaNameGUI = mCourseInfoGroupGUIList[0].GetGUI("TextGroup/AreaName");
				areaNameGUI.RemoveChildren();
				areaNameGUI.Components.Text.SetText(courseInfo.CourseName, false, true);
				mCourseInfoGroupGUIList[0].GetGUI("Thumbnail").SetImage(mThumbnailMap[courseInfo.ThumbnailID]);
			}
			else
			{
				CourseInfo courseInfo = areaInfo.CourseList[mSelectCourseIndex];

				//動く量をいろんなところで使うので最初に作っておく
				var animArg = new DLGUI.AnimationInfoArg(0.18f, 0.0f);

				//前回のやつを消えさせる
				DLGUI areaNameGUI = mCourseInfoGroupGUIList[1].GetGUI("TextGroup/AreaName");
				areaNameGUI.RemoveChildren();
				areaNameGUI.Components.Text.SetText(courseInfo.CourseName, false, true);
				mCourseInfoGroupGUIList[1].GetGUI("Thumbnail").SetImage(mThumbnailMap[courseInfo.ThumbnailID]);
				mCourseInfoGroupGUIList[1].DeleteAllAnim();
				mCourseInfoGroupGUIList[1].SetAlpha(1.0f);
				mCourseInfoGroupGUIList[1].AnimFade(0.0f, animArg);

				//今のやつを現れさせる
				courseInfo = areaInfo.CourseList[iCourseIndex];
				areaNameGUI = mCourseInfoGroupGUIList[0].GetGUI("TextGroup/AreaName");
				areaNameGUI.RemoveChildren();
				areaNameGUI.Components.Text.SetText(courseInfo.CourseName, false, true);
				mCourseInfoGroupGUIList[0].GetGUI("Thumbnail").SetImage(mThumbnailMap[courseInfo.ThumbnailID]);
				mCourseInfoGroupGUIList[0].DeleteAllAnim();
				mCourseInfoGroupGUIList[0].SetAlpha(0.0f);
				mCourseInfoGroupGUIList[0].AnimFade(1.0f, animArg);
			}

			mSelectCourseIndex = iCourseIndex;
		}

		public int GetCourseVal()
		{
			return GetCourseVal(mSelectAreaIndex);
		}

		public int GetCourseVal(int iAreaIndex)
		{
			return mAreaList[iAreaIndex].CourseList.Count;
		}

		/// <summary>
		/// The target is the Position used to place the course icon. FrameGroup gets the same
		/// anchors, pivot and size as IconGroup, so the frame moves onto the icon over
		/// iAnimationTime seconds.
		/// </summary>
		public void MoveFrame(float iAnimationTime)
		{
			mFrameGUI.DeleteAllAnim();
			CourseInfo info = GetCourseInfo(mSelectAreaIndex, mSelectCourseIndex);
			mFrameGUI.AnimMove(info.Position, new DLGUI.AnimationInfoArg(iAnimationTime, 0.0f));
		}

		public void ResetFramePosition()
		{
			mFrameGUI.DeleteAllAnim();
			CourseInfo info = GetCourseInfo(mSelectAreaIndex, mSelectCourseIndex);
			mFrameGUI.SetPosition(info.Position);

			if (mBlurDummy != null)
			{
				mBlurDummy.Refresh();
			}
		}

		public void PlayDecideFrameAnimation()
		{
			var animArg = new DLGUI.AnimationInfoArg(0.05f, 0.0f);
			animArg.Type = DLEasing.Type.EASING_TYPE_QUAD;
			animArg.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			var animInfo = mFrameGUI.AnimScale(new Vector2(0.5f, 0.5f), animArg);
			// Loops endlessly with reversal, so the frame keeps scaling between its current scale
			// and 0.5 every 0.05 seconds until DeleteAllAnim runs, as MoveFrame and
			// ResetFramePosition do first.
			animInfo.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
			animInfo.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
		}

		public CourseInfo GetSelectCourseInfo()
		{
			return GetCourseInfo(mSelectAreaIndex, mSelectCourseIndex);
		}

		public CourseInfo GetCourseInfo(int iAreaIndex, int iCourseIndex)
		{
			return mAreaList[iAreaIndex].CourseList[iCourseIndex];
		}
		#endregion
	}
}
