/*
 * Runs an IMGUI test panel for PlatformManageObject.Ranking. Eight entries can be clicked, or
 * chosen with the vertical axis and run by releasing one of four buttons. Init subscribes this
 * object's handlers to the ranking events once. The request methods return nothing, so their
 * results appear only through those handlers, which print through Print, and only after Init has
 * run. ProcessNumber's order, Update's switch and the button order in OnGUI must all agree.
 */
using UnityEngine;
using MisaRel;
using GaltaRio;

public class NetTest : MonoBehaviour
{
	/// <summary>
	/// 呼ぶメソッド一つずつに対して名前を設けている
	/// </summary>
	enum ProcessNumber
	{
		/// <summary>
		/// The values run from 0 to 7 and are compared with selectedIndex, so they must follow the
		/// order of the buttons drawn in OnGUI.
		/// </summary>
		Init,
		RegisterScore,
		RequestRankingList,
		RequestOwnRank,
		RequestFriendList,
		RequestFriendOwnRank,

		PrintRankCount,
		PrintFriendRankCount,
	}
	
	/// <summary>
	/// Clamped to 0..7 by OnGUI after each draw; Update may briefly push it outside that range.
	/// </summary>
	private int selectedIndex = 0;
	/// <summary>
	/// Being static, this outlives a scene load while Time.timeSinceLevelLoad restarts at zero, so
	/// Start resets it.
	/// </summary>
	static float timeOfLastChange = 0;
	
	void Start () 
	{		
		timeOfLastChange = 0;
	}

	void Update ()
	{
        // Releasing any of these four buttons, including Cancel, runs the selected entry.
        if (Input.GetButtonUp("Submit")|| Input.GetButtonUp("Cancel")
			|| Input.GetButtonUp("Button1_1") || Input.GetButtonUp("Button1_0"))
        {
            switch (selectedIndex)
            {
                case (int)ProcessNumber.Init:
                    Init();
                    break;
                case (int)ProcessNumber.RegisterScore:
                    RegisterScore();
                    break;
                case (int)ProcessNumber.RequestRankingList:
                    RequestRankingList();
                    break;
                case (int)ProcessNumber.RequestOwnRank:
                    RequestOwnRank();
                    break;
                case (int)ProcessNumber.RequestFriendList:
                    RequestFriendList();
                    break;
                case (int)ProcessNumber.RequestFriendOwnRank:
                    RequestFriendOwnRank();
                    break;
                case (int)ProcessNumber.PrintRankCount:
                    PrintRankCount();
                    break;
                case (int)ProcessNumber.PrintFriendRankCount:
                    PrintFriendRankCount();
                    break;
            }
        }

        // Uses a dead zone of 0.1 and only the vertical direction; after negation, a raw Vertical
        // value of -0.2 counts as upInput.
        float yAxis =  -Input.GetAxis("Vertical");
        KeyCode down = KeyCode.Joystick1Button10;
        KeyCode up = KeyCode.Joystick1Button12;
        bool upInput = yAxis > 0.1f || Input.GetKey(up) ;
        bool downInput = yAxis < -0.1f || Input.GetKey(down) ;
        float spanThreshold = 0.3f;
        // For example, with the last change at 2.0 s, a frame at 2.25 s is ignored because 0.25 is
        // not above 0.3, while a frame at 2.31 s moves the selection.
        float currentUsedTime = Time.timeSinceLevelLoad - timeOfLastChange;
        if (upInput)
        {
            if (currentUsedTime > spanThreshold)
            {
                ItemNext();
                timeOfLastChange = Time.timeSinceLevelLoad;
            }
        }
        if (downInput)
        {
            if (currentUsedTime > spanThreshold)
            {
                ItemPrev();
                timeOfLastChange = Time.timeSinceLevelLoad;
            }
        }
	}
	public void ItemNext()
    {
            selectedIndex++;
    }
	public void ItemPrev()
    {
		selectedIndex--;
    }
	/// <summary>
	/// Sends each line both to the on-screen log and to the Unity console.
	/// </summary>
	private void Print(string str)
    {
		OnScreenLog.Add(str);
		Debug.Log(str);
    }
	
	/// <summary>
	/// Guards Init, so repeated presses do not subscribe the handlers again.
	/// </summary>
	private bool initialized = false;
	/// <summary>
	/// Created once on the first OnGUI call by guistart, then reused on later draws.
	/// </summary>
	private GUIStyle style = null;
	private GUIStyle styleSelected = null;
	private GUIStyle getStyle(bool flag)
	{
		if (flag)
		{
			return styleSelected;
		}
		return style;
	}
	private void guistart()
	{
		if (style == null || styleSelected == null)
		{
			style = new GUIStyle(GUI.skin.GetStyle("Button"));
			styleSelected = new GUIStyle(GUI.skin.GetStyle("Button"));
			
			// The unselected font size is 8 and the selected one is 16.
			int fontsize = 8;
			style.fontSize = fontsize;
			style.alignment = TextAnchor.MiddleCenter;
			
			styleSelected.fontSize = fontsize + 8;
			styleSelected.alignment = TextAnchor.MiddleCenter;
		}
	}
	
	void OnGUI()
	{
		guistart();
		// A column 200 pixels wide at (10,10); GUILayout.EndArea below must close it.
		GUILayout.BeginArea(new Rect(10,10,200,1280));
		int i = 0;
		// ---- Init ----
		if( GUILayout.Button("Init", getStyle(i++ == selectedIndex)) )
		{
			Init();
		}
		if( GUILayout.Button("RegisterScore", getStyle(i++ == selectedIndex)) )
		{
			RegisterScore();
		}
		if( GUILayout.Button("RequestRankingList", getStyle(i++ == selectedIndex)) )
		{
			RequestRankingList();
		}
		if( GUILayout.Button("RequestOwnRank", getStyle(i++ == selectedIndex)) )
		{
			RequestOwnRank();
		}
		if( GUILayout.Button("RequestFriendList", getStyle(i++ == selectedIndex)) )
		{
			RequestFriendList();
		}
		if( GUILayout.Button("RequestFriendOwnRank", getStyle(i++ == selectedIndex)) )
		{
			RequestFriendOwnRank();
		}
		if( GUILayout.Button("PrintRankCount", getStyle(i++ == selectedIndex)) )
		{
			PrintRankCount();
		}
		if( GUILayout.Button("PrintFriendRankCount", getStyle(i++ == selectedIndex)) )
		{
			PrintFriendRankCount();
		}

		if (selectedIndex < 0)
		{
			selectedIndex = 0;
		}
		// Eight buttons leave i at 8, so any index of 8 or more becomes 7.
		if (selectedIndex >= i)
		{
			selectedIndex = i - 1;
		}
		
		GUILayout.EndArea();
	}
	
	void Init()
	{
		if (!initialized)
		{
			// Each Got/Error pair is attached here and nowhere else in this file, so responses to
			// the requests below are printed only after this runs.
			BaseRanking ranking = PlatformManageObject.Ranking;
			ranking.GotRankingList += ranking_GotRankingList;
			ranking.GetRankingListError += ranking_GetRankingListError;
			
			ranking.GotOwnRank += ranking_GotOwnRank;
			ranking.GetOwnRankError += ranking_GetOwnRankError;
			
			ranking.GotFriendList += ranking_GotFriendList;
			ranking.GetFriendListError += ranking_GetFriendListError;
			
			ranking.GotOwnFriendRank += ranking_GotOwnFriendRank;
			ranking.GetOwnFriendRankError += ranking_GetOwnFriendRankError;
			
			initialized = true;			
		}
	}
	
	void ranking_GotRankingList (RankInfo[] info)
	{
		Print("ranking_GotRankingList");
		if (info != null) {
			foreach (RankInfo rank in info) {
				// Each entry is printed as its Rank, ScorePoint and UserName.
				Print("Rank = "+rank.Rank+" Poing = "+rank.ScorePoint + " name = "+rank.UserName);
			}
		}
	}
	
	void ranking_GetRankingListError (MisaRel.NetworkMessage message)
	{
		Print("ranking_GetRankingListError");
	}

	void ranking_GotOwnRank (RankInfo rank)
	{
		Print("ranking_GotOwnRank");
		Print("Rank = "+rank.Rank+" Poing = "+rank.ScorePoint + " name = "+rank.UserName);
	}

	void ranking_GetOwnRankError (MisaRel.NetworkMessage message)
	{
		Print("ranking_GetOwnRankError");		
	}

	void ranking_GetFriendListError (MisaRel.NetworkMessage message)
	{
		// The only error handler that prints the message's contents.
		Print("ranking_GetFriendListError"+message.ToString());
	}

	void ranking_GetOwnFriendRankError (MisaRel.NetworkMessage message)
	{
	}
	
	void ranking_GotOwnFriendRank (RankInfo rank)
	{
		Print("ranking_GotOwnFriendRank");
		if (rank != null) {
			Print("Rank = "+rank.Rank+" Poing = "+rank.ScorePoint + " name = "+rank.UserName);
		}
	}
	
	void ranking_GotFriendList (RankInfo[] info)
	{
		Print("ranking_GotFriendList");
		if (info != null) {
			foreach (RankInfo rank in info) {
				Print("Rank = "+rank.Rank+" Poing = "+rank.ScorePoint + " name = "+rank.UserName);
			}
		}
	}
	
	void RegisterScore ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		// Uses 65535 as its first argument, the same first argument that every request below
		// passes.
		ranking.SendGameDataByCourseID(65535, 340, null);
	}
	
	void RequestRankingList ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		// Takes the same first argument, 65535, with 0 and 30 as its other arguments; results are
		// printed only by the handlers attached in Init.
		ranking.RequestRankingList(65535, 0, 30);
	}
	
	void RequestOwnRank ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		ranking.RequestGetOwnRank(65535);
	}

	void RequestFriendList ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		ranking.RequestFriendRankingList(65535, 0, 30);		
	}
	
	void RequestFriendOwnRank ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		ranking.RequestOwnRankFriendRankingList(65535);		
	}
	
	void PrintRankCount ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		// Reads the count directly from the ranking object and prints it at once, without waiting
		// for an event.
		int count = ranking.GetTotalRankCount();
		Print("rankcount = " + count);
	}

	void PrintFriendRankCount ()
	{
		BaseRanking ranking = PlatformManageObject.Ranking;
		int count = ranking.GetFriendTotalRankCount();
		Print("friend rankcount = " + count);	
	}
}
