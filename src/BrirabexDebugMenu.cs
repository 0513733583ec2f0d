/*
 * Shows a live input-debugging screen in Unity UI Text labels. Start initializes the Steam API,
 * the controller manager and the menu action set. Each frame, Update first handles OK and CANCEL,
 * which switch the active controller on or off. It then writes the raw Unity button and axis
 * states for five input slots and the processed system and player input flags as strings of 0/1
 * digits. Every label is rebuilt from scratch each frame, and the controller manager is always
 * fetched through the Framework singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using GaltaRio;
using SystemInputLabel = HumanInput.SystemInputLabel;
using PlayerInputLabel = HumanInput.PlayerInputLabel;

public class BrirabexDebugMenu : MonoBehaviour
{
	/// <summary>
	/// Serialized so it can be assigned in the Inspector; it is only read back through
	/// GetControllerSettingParam.
	/// </summary>
	[SerializeField]
	private ControllerSettingParam _controllerSettingParam = null;
	/// <summary>
	/// The five slot labels map to indexes 0 to 4 in Update's loop and to slots 1 to 5 in the text;
	/// all five must be assigned, or setting label[i].text throws a NullReferenceException.
	/// </summary>
	public Text _InputInfoTextLabel1 = null;
	public Text _InputInfoTextLabel2 = null;
	public Text _InputInfoTextLabel3 = null;
	public Text _InputInfoTextLabel4 = null;
	public Text _InputInfoTextLabel5 = null;

	public Text _SystemInputTextLabel = null;
	public Text _PlayerInputTextLabel = null;

	bool _isInitialized = false;

	// Use this for initialization
	void Start ()
	{
		var steamService = SteamService.Instance;

		// Both the success and the failure result are logged through LogError, so either outcome
		// appears at error level.
		bool res = Steamworks.SteamAPI.Init();
		if(res) Debug.LogError("Steamworks.SteamAPI.Init() succeed");
		else Debug.LogError("Steamworks.SteamAPI.Init() failure");




		// The controller manager is initialized here, before Update starts querying it for the
		// active controller.
		SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().Init();
		Singleton<Pce2Input>.Instance.SetActionSet(ControllerManagerBase.ActionSetName.MenuControls);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A pressed OK enables the active controller and sets its light bar; the same trigger also
		// starts a vibration at the end of this method, so one press does all three in the same
		// frame.
		if(Pce2Input.SystemInput.IsTrig(SystemInputLabel.OK)){
			GetControllerManager().SetActiveController(true);		
			GetControllerManager().SetLightBarType(GaVController.LightBarType.UNLOCK_ACHIEVEMTNT);
		}
		if(Pce2Input.SystemInput.IsTrig(SystemInputLabel.CANCEL)){
			GetControllerManager().SetActiveController(false);		
		}

		// Converted to 1-based so it can be compared with the slot numbers printed in the labels;
		// for example, controller index 0 gives 1, and only "InputInfo:[1]" gets the ">" marker.
		// An index of -1 would give 0, which matches no slot.
		var active_input_index = GetControllerManager().GetActiveControllerIndex()+1;
		for (int i = 0; i < 5; ++i)
		{
			
			// The array is rebuilt on each iteration and only element i is used.
			var label = new Text[]{_InputInfoTextLabel1,_InputInfoTextLabel2,_InputInfoTextLabel3,_InputInfoTextLabel4,_InputInfoTextLabel5};
			// For example, with i = 1 and active index 2, the label starts as ">InputInfo:[2]";
			// every other slot starts with a space.
			label[i].text = ((i+1)==active_input_index ? ">": " ")+ "InputInfo:[" +(i + 1)+"]";
			string inputName = "";
            // Appends 16 digits, one for each button 0 to 15 of the slot, named
            // "Button{slot}_{j}". These names must exist in Unity's Input Manager, or
            // Input.GetButton throws an ArgumentException.
            for (int j = 0; j <= 15; ++j)
            {
                inputName = "Button" + (i + 1) + "_" + j;
                label[i].text += System.Convert.ToInt32(Input.GetButton(inputName)).ToString();
            }
            // Only slots 1 to 4 get the nine raw axes "axis{slot}_0" to "axis{slot}_8", each
            // preceded by a space; slot 5 shows buttons only.
            if (i < 4)
            {
                for (int j = 0; j <= 8; ++j)
                {
                    inputName = "axis" + (i + 1) + "_" + j;
                    label[i].text += " " + Input.GetAxisRaw(inputName).ToString();
                }
            }

		}


		// The label is reset to its prefix each frame, because the code below appends to it with
		// +=.
		_SystemInputTextLabel.text = "SystemInput:";

		// Three groups of 14 digits, separated by " - ", are written in the same label order: held
		// (IsLevel), just pressed (IsTrig) and repeating (IsRepeat). Within each group come UP
		// DOWN LEFT RIGHT, then SELECT PAUSE, then OK CANCEL L1 R1 L2 R2 L3 R3. The analog value
		// of RIGHT comes last.
		if(GetControllerManager().IsEnableActiveController()){
			_SystemInputTextLabel.text
				+= (Pce2Input.SystemInput.IsLevel(SystemInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsLevel(SystemInputLabel.SELECT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.PAUSE) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsLevel(SystemInputLabel.OK) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.CANCEL) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.L1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.R1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.L2) ? "1" : "0")			
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.R2) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.L3) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsLevel(SystemInputLabel.R3) ? "1" : "0")
				+ " - " + (Pce2Input.SystemInput.IsTrig(SystemInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsTrig(SystemInputLabel.SELECT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.PAUSE) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsTrig(SystemInputLabel.OK) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.CANCEL) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.L1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.R1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.L2) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.R2) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.L3) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsTrig(SystemInputLabel.R3) ? "1" : "0")
				+ " - " + (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.SELECT) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.PAUSE) ? "1" : "0")
				+ " " + (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.OK) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.CANCEL) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.L1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.R1) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.L2) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.R2) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.L3) ? "1" : "0")
				+ (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.R3) ? "1" : "0")

				+ " - " + Pce2Input.SystemInput.GetAnalog(SystemInputLabel.RIGHT);
		}else{
					_SystemInputTextLabel.text
						+="Disconnected";
				}

		// Same layout as the system line: six flags (four directions, then STOP and JUMP) for the
		// held, pressed and repeating states, or "Disconnected" when no controller is enabled.
		_PlayerInputTextLabel.text = "PlayerInput:";
		if(GetControllerManager().IsEnableActiveController()){
			_PlayerInputTextLabel.text
				+= (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.STOP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsLevel(PlayerInputLabel.JUMP) ? "1" : "0") + " - "
				+ (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.STOP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsTrig(PlayerInputLabel.JUMP) ? "1" : "0") + " - "
				+ (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.UP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.DOWN) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.LEFT) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.RIGHT) ? "1" : "0")
				+ " " + (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.STOP) ? "1" : "0")
				+ (Pce2Input.PlayerInput.IsRepeat(PlayerInputLabel.JUMP) ? "1" : "0");
		}else{
			_PlayerInputTextLabel.text
				+="Disconnected";
		}

		// Uses the same OK trigger check as the top of Update.
		if(Pce2Input.SystemInput.IsTrig(SystemInputLabel.OK)){
			Pce2Input.SetVibrate(Pce2Input.VibrateType.BOMB_JUMP);
		}
	}
	public ControllerSettingParam GetControllerSettingParam(){return _controllerSettingParam;}
	/// <summary>
	/// Looks the manager up through the Framework singleton on each call instead of caching it, so
	/// it always reflects the singleton's current manager.
	/// </summary>
	public ControllerManager GetControllerManager(){ return SingletonMonoBehaviour<Framework>.Instance.GetControllerManager();}
}
