/*
 * Runs an IMGUI test menu of eight buttons that exercise save and load calls on SKDummyFramework's
 * current user profile, plus a JsonUtility round trip. A button can be clicked, or chosen by
 * moving a selection with the axes or joystick buttons and releasing Submit. Update changes
 * selectedIndex without bounds and runs the matching action. OnGUI draws the buttons, enlarges the
 * selected one and then clamps selectedIndex to the number of buttons drawn.
 */
using UnityEngine;
using UserInfo;

/// <summary>
/// Holds a plain int and a nullable int, so ButtonPush5 can log how JsonUtility reads and writes
/// each kind.
/// </summary>
[System.Serializable]
class Data4 {
	public int intValue;
	public int? intValueNullable;
}

public class BriririaButtonTest : MonoBehaviour {
	
	/// <summary>
	/// Set in Start; each profile action checks it for null before use.
	/// </summary>
	SKDummyFramework framework;
	/// <summary>
	/// Passed to SetDummyData, then raised by 100 after each call, so successive values are 1, 101,
	/// 201 and so on.
	/// </summary>
	int index;
	private int selectedIndex = 0;
	/// <summary>
	/// Static, so Start resets it; it is compared with Time.timeSinceLevelLoad to space out
	/// selection changes.
	/// </summary>
	static float timeOfLastChange = 0;
	
	// Use this for initialization
	void Start () 
	{
		framework = SKDummyFramework.Instance;// シングルトンの初期化
		index = 1;
		timeOfLastChange = 0;
	}
	
	
    void saveTest2()
    {
		if (framework != null) {
			framework.currentUserProfile.SaveProperty2 ();
        }
    }
    void loadTest2()
    {
		if (framework != null) {
			framework.currentUserProfile.LoadProperty2 ();
		}
    }
    /// <summary>
    /// Lowercase and separate from Unity's Start; it is called only from menu entry 7 and the
    /// "start" button.
    /// </summary>
    void start()
    {
    }
	
	void Update(){
        if (Input.GetButtonUp("Submit"))
        {
            // The case numbers must match the order in which OnGUI draws the buttons. An
            // out-of-range index matches no case, so nothing runs.
            switch (selectedIndex)
            {
                case 0:	
                    ButtonPush();
                    break;
                case 1:
                    ButtonPush2();
                    break;
                case 2:
                    ButtonPush3();
                    break;
                case 3:
                    ButtonPush4();
                    break;
                case 4:
                    ButtonPush5();
                    break;
                case 5:
                    saveTest2();
                    break;
                case 6:
                    loadTest2();
                    break;
                case 7:
                    start();
                    break;
            }
        }
        // The axis is negated, so a raw Vertical value of -0.5 gives yAxis 0.5, which is above the
        // 0.3 dead zone and counts as upInput.
        float yAxis = -Input.GetAxis("Vertical");
        KeyCode down = KeyCode.Joystick1Button10;
        KeyCode up = KeyCode.Joystick1Button12;
        bool upInput = yAxis > 0.3f || Input.GetKey(up);
        bool downInput = yAxis < -0.3f || Input.GetKey(down);
        float spanThreshold = 0.3f;
        // Seconds since the last selection change. Both the next and previous checks use this same
        // value, so if both directions are active in one frame, ItemNext and ItemPrev both run and
        // cancel out.
        float currentUsedTime = Time.timeSinceLevelLoad - timeOfLastChange;

        float xAxis =-Input.GetAxis("Horizontal");
        KeyCode left = KeyCode.Joystick1Button11;
        KeyCode right = KeyCode.Joystick1Button13;
        // Because && binds tighter than ||, isHorizontal only gates the held-key part; the axis test
        // alone still triggers.
        bool isHorizontal = System.Math.Abs(xAxis) > System.Math.Abs(yAxis);
        bool leftInput = xAxis > 0.3f || Input.GetKey(right) && isHorizontal;
        bool rightInput = xAxis < -0.3f || Input.GetKey(left) && isHorizontal;
        if (rightInput || upInput)
        {
            if (currentUsedTime > spanThreshold)
            {
                ItemNext();
                timeOfLastChange = Time.timeSinceLevelLoad;
            }
        }
        if (leftInput || downInput)
        {
            if (currentUsedTime > spanThreshold)
            {
                ItemPrev();
                timeOfLastChange = Time.timeSinceLevelLoad;
            }
        }
    }
    /// <summary>
    /// There is no bounds check here; OnGUI clamps the result on its next pass.
    /// </summary>
    public void ItemNext()
    {
        selectedIndex++;
    }
    public void ItemPrev()
    {
        selectedIndex--;
	}
	
	/// <summary>
	/// The styles are rebuilt on every OnGUI call. The selected button uses font size 24 and the
	/// others use 16.
	/// </summary>
	public void OnGUI()
	{
		int fontsize = 16;
		GUIStyle style = new GUIStyle(GUI.skin.GetStyle("Button"));
		GUIStyle styleSelected = new GUIStyle(GUI.skin.GetStyle("Button"));
		
		style.fontSize = fontsize;
		style.alignment = TextAnchor.MiddleCenter;
		
		styleSelected.fontSize = fontsize + 8;
		styleSelected.alignment = TextAnchor.MiddleCenter;
		
		// i counts the buttons as they are drawn, so each button is highlighted when its position
		// equals selectedIndex; after all eight, i is 8.
		var i = 0;
		if( GUILayout.Button("---", i++ == selectedIndex ?  styleSelected : style) )
		{
			ButtonPush();
		}
		
		if( GUILayout.Button("---", i++ == selectedIndex ? styleSelected : style) )
		{
			ButtonPush2();
		}
		
		if( GUILayout.Button("set data", i++ == selectedIndex ? styleSelected : style) )
		{
			ButtonPush3();
		}

		if( GUILayout.Button("print data", i++ == selectedIndex ? styleSelected : style) )
		{
			ButtonPush4();
		}

		if( GUILayout.Button("test1", i++ == selectedIndex ? styleSelected : style) )
		{
			ButtonPush5();
		}

		if( GUILayout.Button("save Test2", i++ == selectedIndex ? styleSelected : style) )
		{
			saveTest2();
		}

		if( GUILayout.Button("load Test2", i++ == selectedIndex ? styleSelected : style) )
		{
			loadTest2();
		}

		if( GUILayout.Button("start", i++ == selectedIndex ? styleSelected : style) )
		{
			start();
		}
        // Clamps to 0..7; for example, -1 becomes 0 and 8 becomes 7.
        if (selectedIndex < 0)
        {
            selectedIndex = 0;
        }
        if (selectedIndex > i - 1)
        {
            selectedIndex = i - 1;
        }
    }
	
	public void ButtonPush()
	{
		if (framework != null) {
		}
	}
	
	public void ButtonPush2()
	{
		if (framework != null) {
		}
	}

	public void ButtonPush3()
	{
		if (framework != null) {
			// The next press writes dummy data with a value 100 higher.
			framework.currentUserProfile.saveProperty.SetDummyData (index);
			index += 100;
		}
	}

	public void ButtonPush4()
	{
		if (framework != null) {
			framework.currentUserProfile.saveProperty.PrintData ();
		}		
	}
	
	public void ButtonPush5()
	{
		// An empty JSON object, parsed to log the field values left when no keys are present.
		string str1 = "{}";
		Data4 data = JsonUtility.FromJson<Data4>(str1);
		Debug.Log(data.intValue);
		Debug.Log(data.intValueNullable);
		
		Data4 data4 = new Data4 ();
		data4.intValue = 112;
		data4.intValueNullable = 123;
		
		// Pretty-prints the object, then parses it back to compare the round-tripped values with
		// 112 and 123.
		string json = JsonUtility.ToJson(data4, true);
		Debug.Log(json);
		
		Data4 data2 = JsonUtility.FromJson<Data4>(json);
		Debug.Log(data2.intValue);
		Debug.Log(data2.intValueNullable);
	}
}
