/*
 * Manages seven text button slots: two in a top group and five in a bottom group. Initialize must
 * run first. It builds the slot list in a fixed order so that casting a ButtonDisplayPosition to
 * int indexes it, and then clears every slot. SetText fills a slot, builds grayscale helpers for
 * the slot and each of its children, and moves the inner bottom slots by the width of the outer
 * text. The grayscale methods act on those helpers. Decide stops every animation, records the
 * chosen slot and hands it to UIUtility to blink. WaitDecide then waits on that slot's WaitAnim
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// 左右ボタンの表示
    /// </summary>
    public class ButtonDisplay : MonoBehaviour
    {
        // ボタンデータクラス
        private class ButtonInfo
        {
            // ボタンの位置
            public ButtonDisplayPosition Position;
            // 表示オブジェクトのGUI
            public DLGUI DisplayGUI;
            // グレースケーラー
            public Grayscaler Grayscaler;
            // 子オブジェクトのGUI
            public List<DLGUI> ChildrenGUIList = new List<DLGUI>();
            // 子オブジェクトのグレースケーラー
            public List<Grayscaler> ChildrenGrayScalerList = new List<Grayscaler>();
        }

        // グレースケールに使用するマテリアル
        public Material GrayscalerMaterial;

        // トップグループのGUI
        private DLGUI mTopGroupGUI;
        // ボトムグループのGUI
        private DLGUI mBottomGroupGUI;
        // 表示の設定一覧
        List<ButtonInfo> mButtonInfoList = new List<ButtonInfo>();
        // 決定したインデックス
        private int mDecideIndex = -1;

        // 初期化
        public void Initialize()
        {
            // GUI一覧の初期化
            this.mTopGroupGUI = new DLGUI(this.gameObject, "TopGroup");
            this.mBottomGroupGUI = new DLGUI(this.gameObject, "BottomGroup");

            // The order of this array is the contract with ButtonDisplayPosition. Each lookup
            // casts the enum to an index into the list built below, so the order must match the
            // enum values.
            DLGUI[] lGUIList =
            {
                this.mTopGroupGUI.GetGUI("Up"),
                this.mTopGroupGUI.GetGUI("Down"),
                this.mBottomGroupGUI.GetGUI("LeftSide"),
                this.mBottomGroupGUI.GetGUI("LeftCenter"),
                this.mBottomGroupGUI.GetGUI("Center"),
                this.mBottomGroupGUI.GetGUI("RightCenter"),
                this.mBottomGroupGUI.GetGUI("RightSide"),
            };

            foreach (int i in Enumerable.Range(0, lGUIList.Length))
            {
                ButtonInfo lInfo = new ButtonInfo();
                lInfo.Position = (ButtonDisplayPosition)i;
                lInfo.DisplayGUI = lGUIList[i];
                // This helper is never initialized. The Reset at the end of Initialize nulls it,
                // so GrayscaleText does nothing for a slot until SetText has run on it.
                lInfo.Grayscaler = new Grayscaler();

                this.mButtonInfoList.Add(lInfo);
            }

            // Clears every slot and sets the decided index back to -1.
            this.Reset();
        }

        // リセット
        public void Reset()
        {
            // 決定インデックスのリセット
            this.mDecideIndex = -1;

            // テキストのリセット
            this.ResetText();
        }

        // テキストのリセット
        public void ResetText()
        {
            // 決定インデックスのリセット
            this.mDecideIndex = -1;

            // テキストのリセット
            this.mButtonInfoList.ForEach(iInfo =>
            {
                // Resets each slot in turn through the per-position overload.
                this.ResetText(iInfo.Position);
            });
        }

        // 個別のテキスト削除
        public void ResetText(ButtonDisplayPosition iPosition)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            lInfo.DisplayGUI.DeleteAllAnim();
            lInfo.DisplayGUI.RemoveChildren();
            lInfo.DisplayGUI.ClearText();
            lInfo.DisplayGUI.SetTextColor(Color.white);
            lInfo.DisplayGUI.SetAlpha(1.0f);
            // Dropping the grayscaler and clearing the child lists makes every grayscale call for
            // this slot a no-op until the next SetText.
            lInfo.Grayscaler = null;
            lInfo.ChildrenGUIList.Clear();
            lInfo.ChildrenGrayScalerList.Clear();
        }

        // テキストの設定
        public void SetText(ButtonDisplayPosition iPosition, string iText)
        {
            // Starts from a clean slot, so the previous animations, children, colour and grayscale
            // state are discarded before the new text is set.
            this.ResetText(iPosition);

            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            lInfo.DisplayGUI.Components.Text.SetText(iText);

            // グレースケール処理の更新
            lInfo.Grayscaler = new Grayscaler();
            // The grayscaler captures colours at this moment, that is, white at full alpha with
            // the new text in place. Its Reset returns the slot to that state.
            lInfo.Grayscaler.Initialize(lInfo.DisplayGUI.GameObject, this.GrayscalerMaterial);

            // Each child returned now gets its own GUI wrapper and grayscaler, added in
            // GetChildren order. iChildIndex in the child grayscale methods refers to this order.
            foreach (GameObject lChildren in lInfo.DisplayGUI.GetChildren())
            {
                lInfo.ChildrenGUIList.Add(lChildren.ToGUI());

                Grayscaler lChildrenGrascaler = new Grayscaler();
                lChildrenGrascaler.Initialize(lChildren, this.GrayscalerMaterial);

                lInfo.ChildrenGrayScalerList.Add(lChildrenGrascaler);
            }

            // 座標の補間
            if (iPosition == ButtonDisplayPosition.BOTTOM_LEFT)
            {
                ButtonInfo lCenterInfo = this.mButtonInfoList[(int)ButtonDisplayPosition.BOTTOM_LEFT_CENTER];
                // LeftCenter is placed 94 units past the left text's width; a width of
                // 100 puts it at x = 194.
                lCenterInfo.DisplayGUI.SetPositionX(lInfo.DisplayGUI.Components.Text.preferredWidth + 94.0f);
            }
            else if (iPosition == ButtonDisplayPosition.BOTTOM_RIGHT)
            {
                ButtonInfo lCenterInfo = this.mButtonInfoList[(int)ButtonDisplayPosition.BOTTOM_RIGHT_CENTER];
                // RightCenter is mirrored to the left of the right text.
                lCenterInfo.DisplayGUI.SetPositionX(-lInfo.DisplayGUI.Components.Text.preferredWidth - 94.0f);
            }
        }

        // テキストの取得
        public string GetText(ButtonDisplayPosition iPosition)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            return lInfo.DisplayGUI.GetText();
        }

        // テキストのグレースケール処理
        public void GrayscaleText(ButtonDisplayPosition iPosition, float iBrightness = 0.3f)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            // Grayscaler is null when no text has been set since the slot was last reset, and the
            // call is then ignored.
            if (lInfo.Grayscaler != null)
            {
                lInfo.Grayscaler.Grayscale(iBrightness);
            }
        }

        // テキストのグレースケール処理解除
        public void ResetGrayscaleText(ButtonDisplayPosition iPosition)
        {
            // This method alone bounds-checks the position. It returns quietly, for example, while
            // the list is still empty before Initialize.
            if ((int)iPosition >= this.mButtonInfoList.Count)
            {
                return;
            }

            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            if (lInfo == null || lInfo.Grayscaler == null)
            {
                return;
            }
            lInfo.Grayscaler.Reset();
        }

        // 子ボタンのグレースケール処理
        public void GrayscaleChildButton(ButtonDisplayPosition iPosition, int iChildIndex, float iBrightness = 0.3f)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            // A child index past the end is ignored, so the caller must pass a non-negative index.
            if (iChildIndex < lInfo.ChildrenGrayScalerList.Count)
            {
                lInfo.ChildrenGrayScalerList[iChildIndex].Grayscale(iBrightness);
            }
        }

        // 子ボタンのグレースケール処理解除
        public void ResetGrayscaleChildButton(ButtonDisplayPosition iPosition, int iChildIndex)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            if (iChildIndex < lInfo.ChildrenGrayScalerList.Count)
            {
                lInfo.ChildrenGrayScalerList[iChildIndex].Reset();
            }
        }

        // テキストの点滅
        public void BlickText(ButtonDisplayPosition iPosition, float iAnimationTime = 0.7f)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            // Existing animations are removed and full alpha is restored first, so repeated calls
            // restart the blink and do not stack fades.
            lInfo.DisplayGUI.DeleteAllAnim();
            lInfo.DisplayGUI.SetAlpha(1.0f);

            // 点滅アニメーション
            DLGUI.AnimationInfoArg lArg = new DLGUI.AnimationInfoArg(iAnimationTime, 0.0f, DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType.EASING_INOUT_TYPE_IN);
            DLFadeAnimation lFadeAnim = lInfo.DisplayGUI.AnimFade(0.0f, lArg);
            // The fade toward 0 is set to loop without end, so only DeleteAllAnim stops it.
            // StopBlinkText, Decide and ResetText all call it.
            lFadeAnim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
            lFadeAnim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
        }

        // テキストの点滅を停止
        public void StopBlinkText(ButtonDisplayPosition iPosition)
        {
            ButtonInfo lInfo = this.mButtonInfoList[(int)iPosition];
            lInfo.DisplayGUI.DeleteAllAnim();
            lInfo.DisplayGUI.SetAlpha(1.0f);
        }

        // 決定
        public void Decide(ButtonDisplayPosition iPosition)
        {
            // 点滅系は全て強制終了
            foreach (ButtonInfo lInfo in this.mButtonInfoList)
            {
                // Every slot, not only the decided one, is returned to full alpha with its
                // animations removed, which cancels any blink.
                lInfo.DisplayGUI.SetAlpha(1.0f);
                lInfo.DisplayGUI.DeleteAllAnim();
            }

            this.mDecideIndex = (int)iPosition;
            // The decided index stays set until Reset or ResetText puts it back to -1.
            SingletonMonoBehaviour<UIUtility>.Instance.BlinkGameObject(3, 0.033f, this.mButtonInfoList[this.mDecideIndex].DisplayGUI.GameObject);
        }

        // 決定時の演出終了まで待機する
        public IEnumerator WaitDecide()
        {
            // -1 means nothing has been decided since the last reset, so the coroutine ends at
            // once.
            if (this.mDecideIndex != -1)
            {
                // 決定演出終了まで待機
                yield return this.StartCoroutine(this.mButtonInfoList[this.mDecideIndex].DisplayGUI.WaitAnim());
            }
        }

        // 位置とテキストIDの組
        public class ButtonName
        {
            public ButtonDisplayPosition pos;
            public string name;

            public ButtonName(ButtonDisplayPosition iPos, string iName)
            {
                this.pos = iPos;
                this.name = iName;
            }
        }

        // テキストIDの文言に差し替える
        public void ReplaceText(ButtonDisplayPosition iPosition, string iTextId)
        {
            // The text id is resolved through MultiLanguageTextManager and then passed through
            // SetText, so the same reset, grayscale rebuild and repositioning apply.
            this.SetText(iPosition, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(iTextId));
        }

        // 子オブジェクトのGUI取得
        public DLGUI GetGUI(string iPath)
        {
            // Builds a new DLGUI wrapper for the path under this object on every call, without
            // caching it.
            return new DLGUI(this.gameObject, iPath);
        }
    }
}
