/*
 * Holds player option values in a Unity-serializable tree: one root with five nested groups
 * covering input type, vibration and gamma, five volume levels, score attack and adventure lock
 * and new flags plus a course lock list, and last selected course IDs with a difficulty. Each
 * private field is marked [SerializeField] so Unity's serializer writes it, while plain get/set
 * properties expose it. No property validates or clamps what it receives, so any range rules live
 * with callers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OptionRecords
{
	/// <summary>
	/// Every group is created at field initialization, so a freshly built OptionRecords never
	/// returns null from its group properties unless a setter assigns null.
	/// </summary>
	[SerializeField]
	KeyInputType mKeyInputTypeOption = new KeyInputType();
	[SerializeField]
	Settings mSettingsOption = new Settings();
	[SerializeField]
	Audio mAudioOption = new Audio();
	[SerializeField]
	LocksNews mLocksOption = new LocksNews();
	[SerializeField]
	Memory mMemoryOption = new Memory();

	[System.Serializable]
	public class KeyInputType
	{
		[SerializeField]
		bool mInputTypeA = true;

		public bool InputTypeA
		{
			get{ return this.mInputTypeA; }
			set{ this.mInputTypeA = value; } 
		}
	}

	[System.Serializable]
	public class Settings
	{
		[SerializeField]
		bool mVibration = true;

		[SerializeField]
		int mGamma = 0;

		public bool Vibration
		{
			get{ return this.mVibration; }
			set{ this.mVibration = value; }
		}

		public int Gamma
		{
			get{ return this.mGamma; }
			set{ this.mGamma = value; }
		}
	}

	[System.Serializable]
	public class Audio
	{
		/// <summary>
		/// All five volumes default to 6; the setters accept any int, including negatives.
		/// </summary>
		[SerializeField]
		int mSEVolume = 6;
		[SerializeField]
		int mMusicVolume = 6;
		[SerializeField]
		int mEatGhostVolume = 6;
		[SerializeField]
		int mEatCookieVolume = 6;
		[SerializeField]
		int mEscapeGhostVolume = 6;

		public int SEVolume
		{
			get{ return this.mSEVolume; }
			set{ this.mSEVolume = value; }
		}

		public int MusicVolume
		{
			get{ return this.mMusicVolume; }
			set{ this.mMusicVolume = value; }
		}

		public int EatGhostVolume
		{
			get{ return this.mEatGhostVolume; }
			set{ this.mEatGhostVolume = value; }
		}

		public int EatCookieVolume
		{
			get{ return this.mEatCookieVolume; }
			set{ this.mEatCookieVolume = value; }
		}

		public int EscapeGhostVolume
		{
			get{ return this.mEscapeGhostVolume; }
			set{ this.mEscapeGhostVolume = value; }
		}
	}

	[System.Serializable]
	public class LocksNews
	{
		[SerializeField]
		bool mScoreAttackLock = false;
		[SerializeField]
		bool mAdventureLock = false;
		[SerializeField]
		bool mScoreAttackNew = true;
		[SerializeField]
		bool mAdventureNew = true;

		/// <summary>
		/// Starts empty rather than null; the CourseLockList getter hands out this same list
		/// object, so adding to it changes the stored options directly.
		/// </summary>
		[SerializeField]
		List<int> mCourseLockList = new List<int>();

		public bool ScoreAttackLock
		{
			get{ return this.mScoreAttackLock; }
			set{ this.mScoreAttackLock = value; }
		}

		public bool AdventureLock
		{
			get{ return this.mAdventureLock; }
			set{ this.mAdventureLock = value; }
		}

		public bool ScoreAttackNew
		{
			get{ return this.mScoreAttackNew; }
			set{ this.mScoreAttackNew = value; }
		}

		public bool AdventureNew
		{
			get{ return this.mAdventureNew; }
			set{ this.mAdventureNew = value; }
		}

		public List<int> CourseLockList
		{
			get{ return this.mCourseLockList; }
			set{ this.mCourseLockList = value; }
		}
	}

	[System.Serializable]
	public class Memory
	{
		/// <summary>
		/// The three course IDs start at -1 while the difficulty starts at 1; these defaults apply
		/// only when a record is newly constructed.
		/// </summary>
		[SerializeField]
		int mLastSelectTutorialCourseID = -1;
		[SerializeField]
		int mLastSelectAdventureCourseID = -1;
		[SerializeField]
		int mLastSelecScoreCourseID = -1;
		[SerializeField]
		int mLastSelectDifficult = 1;

		public int LastSelectTutorialCourseID
		{
			get{ return this.mLastSelectTutorialCourseID; }
			set{ this.mLastSelectTutorialCourseID = value; }
		}

		public int LastSelectAdventureCourseID
		{
			get{ return this.mLastSelectAdventureCourseID; }
			set{ this.mLastSelectAdventureCourseID = value; }
		}

		public int LastSelecScoreCourseID
		{
			get{ return this.mLastSelecScoreCourseID; }
			set{ this.mLastSelecScoreCourseID = value; }
		}

		public int LastSelectDifficult
		{
			get{ return this.mLastSelectDifficult; }
			set{ this.mLastSelectDifficult = value; }
		}
	}

	/// <summary>
	/// Each group setter swaps in a whole new object, so references to the old group fetched
	/// earlier stop reflecting the stored options.
	/// </summary>
	public KeyInputType KeyInputTypeOption {
		get {
			return mKeyInputTypeOption;
		}
		set {
			this.mKeyInputTypeOption = value;
		}
	}

    public Settings SettingsOption {
        get {
            return this.mSettingsOption;
        }
        set {
            this.mSettingsOption = value;
        }
    }

    public Audio AudioOption
	{
		get{ return this.mAudioOption; }
		set{ this.mAudioOption = value; }
	}

    public LocksNews LocksOption
	{
		get{ return mLocksOption; }
		set{ this.mLocksOption = value; }
	}

    public Memory MemoryOption
	{
		get{ return mMemoryOption; }
		set{ this.mMemoryOption = value; }
	}
}
