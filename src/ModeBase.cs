/*
 * Common base for screen modes. It tracks a lifecycle state, a type used to compare modes, and
 * optional create and destroy callbacks. Its input checks merge real system input with ModeAging's
 * simulated presses. All three checks return false while DialogManager reports a dialog shown, so
 * an open dialog mutes this input for every mode.
 */
using UnityEngine;
using System;
using DORLABEX;
using HumanInput;
using static Pce2Input;


public abstract class ModeBase : MonoBehaviour
{
	/// <summary>
	/// Lifecycle phases from setup to end; only Active makes IsModeActive return true.
	/// </summary>
	protected enum StateType
	{
		InitBegin,
		InitWait,
		Active,
		TermBegin,
		TermWait,
		End,
	}
	protected StateType _state = StateType.InitBegin;

	public Type SystemType { get; set; }

	/// <summary>
	/// Each field holds one action; the setters replace any earlier one, and the Call methods do
	/// nothing when it is null.
	/// </summary>
	private Action _cbCreate = null, _cbDestroy = null;

	public ModeBase()
	{
		// Stays typeof(ModeBase) unless it is set, so two modes that never set it compare equal in
		// IsSameMode.
		SystemType = typeof(ModeBase);
		_cbCreate = null;
		_cbDestroy = null;
		_state = StateType.InitBegin;
	}

	public bool IsModeActive()
	{
		return (_state == StateType.Active);
	}

	public bool IsSameMode(ModeBase mode)
	{
		return SystemType.Equals(mode.SystemType);
	}

	public bool HasFocus()
	{
		return SingletonMonoBehaviour<ModeManager>.Instance.HasFocus(this);
	}

	public bool IsTrig(SystemInputLabel iLabel)
	{
		return !SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog() && (SystemInput.IsTrig(iLabel) || IsAgingInput(iLabel));
	}

	public bool IsLevel(SystemInputLabel iLabel)
	{
		return !SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog() && (SystemInput.IsLevel(iLabel) || IsAgingInput(iLabel));
	}

	public bool IsRepeat(SystemInputLabel iLabel)
	{
		return !SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog() && (SystemInput.IsRepeat(iLabel) || IsAgingInput(iLabel));
	}

	/// <summary>
	/// The aging run's random presses count as input here too, as the dialogs and the pause read them.
	/// </summary>
	static bool IsAgingInput(SystemInputLabel iLabel)
	{
		ModeAging aging = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeAging>();
		return aging != null && aging.IsInput(iLabel);
	}

	public virtual void SetAsLastSibling()
	{
	}

	public void CallCreateCallback()
	{
		if (_cbCreate != null)
			_cbCreate();
	}

	public void SetCreateCallback(Action cbCreate)
	{
		_cbCreate = cbCreate;
	}

	public void CallDestroyCallback()
	{
		if (_cbDestroy != null)
			_cbDestroy();
	}

	public void SetDestroyCallback(Action cbDestroy)
	{
		_cbDestroy = cbDestroy;
	}

	public virtual void NotifySignedOut()
	{
	}
}
