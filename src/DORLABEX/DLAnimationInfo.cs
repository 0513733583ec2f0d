/*
 * Concrete easing animations, each driving one property of a DLGUI. Each class writes the value
 * interpolated by its easing base onto the GUI in _ChangeParameter. In _Reset it copies the GUI's
 * present value into both BeginParam and EndParam, which leaves an empty tween until a caller sets
 * an end point.
 */
using UnityEngine;

namespace DORLABEX
{
	public class DLFadeAnimation : DLEasingAnimationTypeFloat
	{
		/// <summary>
		/// DLGUI.SetAlpha clamps to the range 0 to 1, so an ease that overshoots to 1.2 shows as 1.
		/// </summary>
		protected override void _ChangeParameter (float iParameter)
		{
			this.GetGUI ().SetAlpha (iParameter);
		}

		protected override void _Reset (DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.GetAlpha ();
		}
	}
	
	public class DLMoveAnimation : DLEasingAnimationTypeVector2
	{
		/// <summary>
		/// SetPosition writes the localPosition x and y and forces z to 0.
		/// </summary>
		protected override void _ChangeParameter (Vector2 iParameter)
		{
			this.GetGUI ().SetPosition (iParameter);
		}

		protected override void _Reset (DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.GetPosition ();
		}
	}
	
	public class DLMoveXAnimation : DLEasingAnimationTypeFloat
	{
		protected override void _ChangeParameter (float iParameter)
		{
			this.GetGUI ().SetPositionX (iParameter);
		}

		protected override void _Reset (DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.GetPositionX ();
		}
	}
	
	public class DLMoveYAnimation : DLEasingAnimationTypeFloat
	{
		protected override void _ChangeParameter (float iParameter)
		{
			this.GetGUI ().SetPositionY(iParameter);
		}

		protected override void _Reset (DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.GetPositionY ();
		}
	}

	public class DLMoveZAnimation : DLEasingAnimationTypeFloat
	{
		/// <summary>
		/// Writes localPosition directly rather than through SetPosition, which would reset z to 0,
		/// so x and y are kept as they are.
		/// </summary>
		protected override void _ChangeParameter (float iParameter)
		{
			Vector3 localPosition = this.GetGUI ().RectTransform.localPosition;
			localPosition.z = iParameter;
			this.GetGUI ().RectTransform.localPosition = localPosition;
		}
		
		protected override void _Reset (DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.RectTransform.localPosition.z;
		}
	}
		
	public class DLRotateAnimation : DLEasingAnimationTypeVector3
	{
		/// <summary>
		/// SetRotate assigns Transform.eulerAngles, so this tweens world rotation, not local.
		/// </summary>
		protected override void _ChangeParameter(Vector3 iParameter)
		{
			this.GetGUI().SetRotate(iParameter);
		}

		protected override void _Reset(DLGUI iGUI)
		{
			this.BeginParam = this.EndParam = iGUI.GetRotate();
		}
	}
}
