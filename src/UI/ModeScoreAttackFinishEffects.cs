/*
 * Plays a finish sequence on the game canvas. First the background filter fades in over 0.4 s and
 * holds for 2 s. Next the score display moves to (-64, 0) and doubles in size. Finally each child
 * of ZankiDisplay flies into the score position one at a time, followed by a 2 s hold.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ModeScoreAttackFinishEffects : ModeDLBase
	{
		DLGUI mMainGUI;
		int mScore = 21257;

		protected override IEnumerator _BeginScene()
		{
			mMainGUI = new DLGUI(GameObject.Find("Canvas/CanvasGame(Clone)/MainCanvas"));
			yield return StartCoroutine(_FadeFilter());
			yield return StartCoroutine(_MoveCenterScore());
			yield return StartCoroutine(_AddRemainingCharacterScore());
		}

		IEnumerator _FadeFilter()
		{
			var filter = mMainGUI.GetGUI("Background");
			filter.Active = true;
			filter.AnimFade(0.0f, 1.0f, new DLGUI.AnimationInfoArg(0.4f));
			yield return StartCoroutine(filter.WaitAnim());
			yield return new WaitForSeconds(2.0f);
		}

		IEnumerator _MoveCenterScore()
		{
			var score_gui = mMainGUI.GetGUI("ScoreDisplay");
			var anim = new DLGUI.AnimationInfoArg(0.8f);
			score_gui.AnimMove(new Vector2(-64, 0), anim);
			score_gui.AnimScale(new Vector2(2.0f, 2.0f), anim);
			yield return StartCoroutine(score_gui.WaitAnim());
		}

		IEnumerator _AddRemainingCharacterScore()
		{
			var zanki_display = mMainGUI.GetGUI("ZankiDisplay");
			// The grid layout is disabled so it stops positioning the children that are about to
			// be animated.
			zanki_display.GameObject.GetComponent<GridLayoutGroup>().enabled = false;
			var obj_list = zanki_display.GetChildren();
			// Reversing the children makes the last one move first.
			obj_list.Reverse();
			var move_pos = mMainGUI.GetGUI("ScoreDisplay").GetPosition();
			var anim = new DLGUI.AnimationInfoArg(0.4f, 0.0f, DLEasing.Type.EASING_TYPE_QUAD, DLEasing.InOutType.EASING_INOUT_TYPE_OUT);
			foreach (var iGUI in obj_list.Select(iObject => new DLGUI(iObject)))
			{
				iGUI.AnimMove(move_pos, anim);
				iGUI.AnimScale(new Vector2(2.0f, 2.0f), anim);
				// Each child's animation finishes before the next one starts.
				yield return StartCoroutine(iGUI.WaitAnim());
			}
			yield return new WaitForSeconds(2.0f);
		}
	}
}
