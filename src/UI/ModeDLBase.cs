/*
 * A base class for UI modes that runs each mode through a fixed life cycle driven by coroutines
 * and the _state value. Start runs Initialize, which builds the optional prefab and the filters,
 * calls the _InitializeScene and _Initialize hooks, replaces texts, waits for BeginWaitFlg and
 * _BeginScene, then sets mProcess to _Update and marks the mode Active. Update calls mProcess each
 * frame unless a child mode exists or mForceEndFlg is set. End clears mProcess and starts
 * Terminate, which waits for dialogs and animations, runs the _EndScene and _Terminate hooks,
 * fires the terminate event and destroys the mode. NotifySignedOut sets mForceEndFlg, which blocks
 * child creation, updates and the terminate event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX;

namespace UI
{
    public class ModeDLBase : ModeBase
    {
        /// <summary>
        /// Set true in Start and false in End; no other method here changes it.
        /// </summary>
        private bool mIsActive = true;
        /// <summary>
        /// ボタンキー入力を受けつけるかFlg
        /// </summary>
        private bool mEnableInputFlg = true;
        /// <summary>
        /// While true, Initialize waits frame by frame before _BeginScene, so something outside
        /// must clear it for the mode to become Active.
        /// </summary>
        private bool mBeginWaitFlg = false;
        /// <summary>
        /// Taken from the instantiated prefab; it supplies the seven button label keys used by
        /// _ReplaceButtonDisplayText.
        /// </summary>
        protected ModeDefBase mModeDef;
        protected ButtonDisplay mButtonDisplay;
        /// <summary>
        /// When true, Terminate fades the black filter to opaque over 0.4 seconds after _EndScene.
        /// </summary>
        protected bool mFadeOutFlg = false;
        /// <summary>
        /// Instance of the mode prefab under ModeGroup; it stays null when PrefabPath is empty, and
        /// the text, font and outline steps then skip it.
        /// </summary>
        protected GameObject mBaseObject;
        protected DLGUI mBaseGUI;
        // DLModeDialog表示時に、親DLModeを通信エラーなどで終了させたい記録用のフラグ
        protected bool mForceEndFlg = false;
        /// <summary>
        /// (Updateの代わり)呼び出しメソッド
        /// </summary>
        private System.Action mProcess;
        // 黒フィルター
        DLGUI mBlackFilter;
        // フラッシュパネル
        DLGUI mFlashPanel;
        // ⼦供のDLMode
        ModeDLBase mChildMode;

        protected virtual string PrefabName { get; set; }
        protected virtual string PrefabPath { get; set; }

        /// <summary>
        /// Checked with IsLevel before the repeat map; the first matching entry runs and ends input
        /// handling for that frame.
        /// </summary>
        protected Dictionary<HumanInput.SystemInputLabel, System.Action> mLevelInputProcMap = new Dictionary<HumanInput.SystemInputLabel, Action>();
        protected Dictionary<HumanInput.SystemInputLabel, System.Action> mRepeatInputProcMap = new Dictionary<HumanInput.SystemInputLabel, Action>();
        /// <summary>
        /// 終了時に呼びだすデリゲートイベント
        /// </summary>
        Action mTerminateEvent;

        public bool IsActive
        {
            get { return mIsActive; }
            private set { mIsActive = value; }
        }

        /// <summary>
        /// ボタンキー入力を受けつけるか
        /// </summary>
        public bool EnableInputFlg
        {
            get { return mEnableInputFlg; }
            set { mEnableInputFlg = value; }
        }

        public bool BeginWaitFlg
        {
            get { return mBeginWaitFlg; }
            set { mBeginWaitFlg = value; }
        }

        /// <summary>
        /// Unity calls Start once the component is enabled; everything else in the life cycle
        /// follows from the Initialize coroutine.
        /// </summary>
        void Start()
        {
            mIsActive = true;
            StartCoroutine(Initialize());
        }


        /// <summary>終了したか</summary>
        public bool IsEnd()
        {
            // True only while the state is TermWait, which End sets; Terminate sets the state to
            // End when it finishes.
            return this._state == StateType.TermWait;
        }
        /// <summary>
        /// 終了コール
        /// </summary>
        /// <param name="iPlayCancelSE">キャンセル音を出すか</param>
        public void End(bool iPlayCancelSE = false)
        {
            if (iPlayCancelSE)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
            }
            // Clearing the repeat map and mProcess stops input callbacks during termination,
            // because Update only calls a non-null mProcess.
            this.mRepeatInputProcMap.Clear();
            this.mProcess = null;
            mIsActive = false;
            // Setting TermWait before Terminate lets Initialize's state checks see that End was
            // called and stop.
            this._state = StateType.TermWait;
            StartCoroutine(Terminate());
        }
        protected void Update()
        {
            // A child mode or a forced end pauses this mode's per-frame processing without
            // clearing it.
            if (mProcess != null && mChildMode == null && !mForceEndFlg)
            {
                mProcess();
            }
        }
        public IEnumerator Initialize()
        {
            // Requires a UICanvas object holding a ButtonDisplayGroup with a ButtonDisplay
            // component.
            var canvas = GameObject.Find("UICanvas");
            this.mButtonDisplay = canvas.FindObject("ButtonDisplayGroup").GetComponent<ButtonDisplay>();
            this.mBlackFilter = new DLGUI(canvas, "BlackFilter");
            this.mFlashPanel = new DLGUI(canvas, "FlashPanel");
            yield return StartCoroutine(this.mBlackFilter.WaitAnim());
            yield return StartCoroutine(this._InitializeScene());
            this._InitializeFontSelector();
            // InitWait marks normal initialization; if a hook calls End, the state becomes
            // TermWait and the checks below abandon the remaining steps.
            this._state = StateType.InitWait;
            yield return StartCoroutine(this._Initialize());
            if (this._state != StateType.InitWait)
                yield break;

            this._ReplaceText();
            this._AddAllTextEffect();

            while (mBeginWaitFlg)
            {
                yield return null;
            }
            // One extra frame passes after the wait loop before the state is checked again.
            yield return null;

            if (this._state != StateType.InitWait)
            {
                yield break;
            }

            yield return StartCoroutine(this._BeginScene());
            if (this._state != StateType.InitWait)
            {
                yield break;
            }
            // mProcess is assigned before the state becomes Active, so the next Update already
            // runs _Update.
            this.mProcess = this._Update;
            this._state = StateType.Active;

        }
        public IEnumerator Terminate()
        {
            // モードダイアログ以外は、モードダイアログが全部終わってから終了するのを待つ
            if (!(this is ModeDialog))
            {
                // Ordinary modes wait here until no ModeDialog exists; a ModeDialog skips this
                // wait so that it does not wait on itself.
                while (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeDialog>())
                {
                    yield return null;
                }
            }

            yield return StartCoroutine(this.mButtonDisplay.WaitDecide());
            yield return StartCoroutine(this._EndScene());
            if (this.mFadeOutFlg)
            {
                yield return StartCoroutine(this._FadeOutFilter(0.4f));
            }
            // Waits for any _FlashDisplay still running, which clears Active when its fade ends.
            while (this.mFlashPanel.Active)
            {
                yield return null;
            }
            yield return StartCoroutine(this._Terminate());
            // 親から強制で殺されていたら終了イベントは呼びださない
            if (mTerminateEvent != null && !mForceEndFlg)
            {
                this.mTerminateEvent();
            }
            // The mode is removed from ModeManager before its prefab instance is destroyed, and
            // the state becomes End last.
            SingletonMonoBehaviour<ModeManager>.Instance.DestroyMode(this);
            if (mBaseObject != null)
            {
                UnityEngine.Object.Destroy(mBaseObject);
            }

            this._state = StateType.End;
        }

        /// <summary>
        /// 子供のDLModeを作成
        /// DLModeDialog表示時に、親DLModeを通信エラーなどで終了させた際は、何もせずnullが帰る
        /// </summary>
        /// <param name="iDestroyChildEvent">子が破棄時に実行するイベント</param>
        /// <returns>生成するModeクラス</returns>
        public ModeDLType CreateChildMode<ModeDLType>(Action<ModeDLType> iDestroyChildEvent) where ModeDLType : ModeDLBase
        {
            // Returns null when the mode was force-ended, and also when a child already exists,
            // since mode then stays null.
            if (mForceEndFlg)
            {
                return null;
            }
            ModeDLType mode = null;
            if (mChildMode == null)
            {
                // The callback given to CreateMode clears mChildMode, so once ModeManager invokes
                // it, Update resumes and a new child can be created.
                mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeDLType>(null, () =>
                {
                    this.mChildMode = null;
                });
                if (iDestroyChildEvent != null)
                {
                    (mode as ModeDLBase).mTerminateEvent = () =>
                    {
                        iDestroyChildEvent(mode);
                    };
                }
                mChildMode = mode as ModeDLBase;
            }
            return mode;
        }

        /// <summary>
        /// 初期化処理を記述する
        /// </summary>
        protected virtual IEnumerator _Initialize() { yield return 0; }

        /// <summary>
        /// シーン開始時の演出処理を記述する
        /// </summary>
        protected virtual IEnumerator _BeginScene()
        {
            // Makes visible the prefab that _InitializeScene set to alpha 0; subclasses that
            // override this without calling base keep it hidden.
            if (mBaseGUI != null)
            {
                mBaseGUI.SetAlpha(1f);
            }
            yield return null;
        }
        /// <summary>
        /// 継承先のUpdate処理を記述する
        /// </summary>
        protected virtual void _Update()
        {
            // At most one action runs per frame: the level map first, then the repeat map, each
            // stopping at the first key that matches.
            if (!mEnableInputFlg)
                return;
            foreach (var proc in mLevelInputProcMap)
            {
                if (this.IsLevel(proc.Key))
                {
                    proc.Value();
                    return;
                }
            }
            foreach (var proc in mRepeatInputProcMap)
            {
                if (this.IsRepeat(proc.Key))
                {
                    proc.Value();
                    return;
                }
            }
        }
        /// <summary>
        /// シーン終了時の演出処理を記述する
        /// </summary>
        protected virtual IEnumerator _EndScene() { yield return 0; }
        /// <summary>
        /// 終了時の処理を記述する
        /// </summary>
        protected virtual IEnumerator _Terminate() { yield return 0; }
        /// <summary>
        /// OutGameManagerからのメッセージ通知を受け取る
        /// </summary>
        /// <param name="iMessage">メッセージ</param>
        public virtual void Notify(OutGameMessage iMessage) { }

        /// <summary>
        /// サインアウト通知を受け取る
        /// </summary>
        /// <remarks>
        /// サインアウト通知を受け取ったときは新たにダイアログを生成しない
        /// 実行中はサインアウトリトライダイアログを表示し完了を待つ
        /// 完了したら強制終了する
        /// </remarks>
        public override void NotifySignedOut()
        {
            // The flag and IgnoreCreateMode are set even when the method returns early, so no
            // further modes or children are created.
            mForceEndFlg = true;
            SingletonMonoBehaviour<ModeManager>.Instance.IgnoreCreateMode = true;
            // Depends on the order of the StateType values; states declared after InitWait return
            // here without ending this mode.
            if (_state > StateType.InitWait)
                return;

            // With a dialog open, ending waits in _NotifySignedOut until every ModeDialog has
            // closed; otherwise the mode ends now.
            if (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeDialog>())
            {
                StartCoroutine(_NotifySignedOut());
            }
            else
            {
                this.End();
            }
        }

        /// <summary>
        /// シーンの初期化
        /// </summary>
        IEnumerator _InitializeScene()
        {
            var canvas = GameObject.Find("UICanvas");
            if (!string.IsNullOrEmpty(PrefabPath))
            {
                // For example, a PrefabPath of "Title" is loaded from "UI/OutGame/Title".
                var path = "UI/OutGame/" + PrefabPath;

                yield return StartCoroutine(SingletonMonoBehaviour<ModeManager>.Instance.CreateModePrefab(path));
                // 読み込んだPrefabを取り出して
                var main_prefab = SingletonMonoBehaviour<ModeManager>.Instance.GetModePrefab(path);
                if (main_prefab == null)
                {
                    Debug.LogErrorFormat("NotFound ModePrefabPath \nPath : {0}", path);
                }
                // Parenting with false keeps the prefab's local layout; alpha stays 0 until
                // _BeginScene.
                mBaseObject = UnityEngine.Object.Instantiate(main_prefab);
                mBaseObject.name = PrefabName;
                mBaseObject.transform.SetParent(canvas.FindObject("ModeGroup").transform, false);
                mModeDef = mBaseObject.GetComponent<ModeDefBase>();
                mBaseGUI = new DLGUI(mBaseObject);
                mBaseGUI.SetAlpha(0f);
            }

            yield return null;
        }

        /// <summary>
        /// ModeDLのフォントタイプを設定
        /// </summary>
        void _InitializeFontSelector()
        {
            if (mBaseObject != null)
            {
                // Refreshes every FontSelector under the prefab before the texts are replaced.
                IEnumerable<GameObject> objects = mBaseObject.GetChildren(true).Where(iObject => iObject.HasComponent<FontSelector>());
                foreach (var obj in objects)
                {
                    obj.GetComponent<FontSelector>().Refresh();
                }
            }
        }

        /// <summary>
        /// テキスト変換
        /// </summary>
        void _ReplaceText()
        {
            if (mBaseObject != null)
            {
                // Each object with a ReplaceText component gets its Text content from that
                // component's GetText result.
                var textList = mBaseObject.GetChildren(true).Where(iObject => iObject.HasComponent<ReplaceText>());
                foreach (var obj in textList)
                {
                    var text = obj.gameObject.GetComponent<Text>();
                    text.SetText(obj.GetComponent<ReplaceText>().GetText());
                }
            }

            this.mButtonDisplay.ResetText();
            this._ReplaceButtonDisplayText();
        }

        void _AddAllTextEffect()
        {
            if ( mBaseObject != null )
            {
                // Only objects that carry both Text and HighlightText get an outline.
                var textObjects = mBaseObject.GetChildren( true ).Where( iObject => iObject.HasComponent<Text>() && iObject.HasComponent<HighlightText>() );
                var texts = textObjects.Select( iObject => iObject.GetComponent<Text>() );

                foreach ( var text in texts ) {
                    TextOutliner.AddOutline( text );
                }
            }
        }

        /// <summary>
        /// バトンボタンの表示を設定
        /// </summary>
        protected void _ReplaceButtonDisplayText()
        {
            this.mButtonDisplay.ResetText();
            if (this.mModeDef != null)
            {
                // The array order matches ButtonDisplayPosition values 0 to 6, from TopUpButton to
                // RightButton.
                this._ReplaceButtonDisplayText(new string[] {
				this.mModeDef.TopUpButton,
				this.mModeDef.TopDownButton,
				this.mModeDef.LeftButton,
				this.mModeDef.LeftCenterButton,
				this.mModeDef.CenterButton,
				this.mModeDef.RightCenterButton,
				this.mModeDef.RightButton
			});
            }
        }

        /// <summary>
        /// _ReplaceButtonDisplayText
        /// </summary>
        protected void _ReplaceButtonDisplayText(string[] iTextIDKeyList)
        {
            MultiLanguageTextManager ins = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            // Reads exactly seven entries, so the array must hold at least seven; a null or empty
            // key shows an empty label instead of looking up text.
            foreach (int num in Enumerable.Range(0, 7))
            {
                string text = iTextIDKeyList[num];
                string text2 = string.IsNullOrEmpty(text) ? string.Empty : ins.GetText(text);
                this.mButtonDisplay.SetText((ButtonDisplayPosition)num, text2);
            }
        }

        /// <summary>
        /// 黒フィルターのフェードイン
        /// </summary>
        protected IEnumerator _FadeInFilter(float iFadeTime = 0.4f)
        {
            // Fading in hides the black filter; it does nothing if the filter is already hidden or
            // still animating, and a time of 0 or less sets alpha 0 at once.
            if (this.mBlackFilter.Active && !this.mBlackFilter.IsAnim())
            {
                if (iFadeTime > 0f)
                {
                    mBlackFilter.AnimFade(0f, new DLGUI.AnimationInfoArg(iFadeTime, 0f));
                    yield return StartCoroutine(mBlackFilter.WaitAnim());
                }
                else
                {
                    mBlackFilter.SetAlpha(0f);
                }

                mBlackFilter.Active = false;

            }
        }

        /// <summary>
        /// 黒フィルターのフェードアウト
        /// </summary>
        protected IEnumerator _FadeOutFilter(float iFadeTime = 0.4f)
        {
            // Fading out shows the black filter from alpha 0 to 1 over iFadeTime; it does nothing
            // if the filter is already shown.
            if (!mBlackFilter.Active)
            {
                mBlackFilter.Active = true;
                mBlackFilter.SetAlpha(0f);
                mBlackFilter.AnimFade(1f, new DLGUI.AnimationInfoArg(iFadeTime, 0f));
                yield return StartCoroutine(mBlackFilter.WaitAnim());
            }
        }
        protected bool IsActiveFilter()
        {
            return mBlackFilter.Active;
        }

        /// <summary>
        /// 画面を⿊く点滅させる処理
        /// </summary>
        protected IEnumerator _FlashDisplay()
        {
            // The panel rises to alpha 0.3 in 0.05 seconds and falls back in 0.05 seconds, about
            // 0.1 seconds in all, then turns off so that Terminate can proceed.
            mFlashPanel.Active = true;
            mFlashPanel.SetAlpha(0f);
            mFlashPanel.AnimFade(0.3f, new DLGUI.AnimationInfoArg(0.05f, 0f));
            yield return StartCoroutine(mFlashPanel.WaitAnim());
            mFlashPanel.AnimFade(0f, new DLGUI.AnimationInfoArg(0.05f, 0f));
            yield return StartCoroutine(mFlashPanel.WaitAnim());
            mFlashPanel.Active = false;
        }

        /// <summary>
        /// サインアウト通知を実行したModeへの再通知処理
        /// </summary>
        /// <returns></returns>
        protected IEnumerator _NotifySignedOut()
        {
            // DLModeDialogが存在するのは、通信エラー用のダイアログ以外にありえないためダイアログが閉じるのを待つ
            while (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeDialog>())
            {
                yield return null;
            }

            // Called only after every ModeDialog has closed, so the mode ends after the retry
            // dialog.
            End();
        }
    }
}
