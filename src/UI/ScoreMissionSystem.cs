/*
 * A mission panel for score missions with a three-step time and difficulty picker.
 * _InitializeDisplay loads three localized time texts and sets the title, using MissionTitleEx
 * outside Japanese. It also finds the arrows and the SelectMenu and subscribes _ChangeTime to it.
 * Selection changes from the menu or from SetTime reach _ChangeTime through OnChangeSelect.
 * _ChangeTime updates the first mission item and the arrows and plays a sound for menu changes.
 * When UpdateSystemFlg is set, it also saves the difficulty and resets the timer.
 */
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// Score任務のミッションシステム
    /// </summary>
    public class ScoreMissionSystem : AdventureMissionSystemBase
    {
        // 時間難易度メニュー
        private SelectMenu mMenu;
        // システムを更新するかどうか
        private bool mUpdateSystemFlg = true;
        // 時間のテキスト一覧
        private string[] mTimeTextList = new string[3];
        // 矢印GUI一覧
        private DLGUI[] mArrowGUIList = new DLGUI[2];

        // コンストラクタ
        public ScoreMissionSystem()
            : base()
        {
        }

        // 次の時間に進む
        public void NextTime()
        {
            this.mMenu.Next();
        }

        // 前の時間に戻る
        public void PrevTime()
        {
            this.mMenu.Prev();
        }

        // 時間変更を行った際のイベント追加用メソッド
        public void AddChangeTimeEvent(UnityEngine.Events.UnityAction<int, SelectMenu> iEvent)
        {
            this.mMenu.OnChangeSelect.AddListener(iEvent);
        }

        // 時間を変更する
        public void SetTime(int iTimeIndex, bool iForceRefresh)
        {
            // ミッション内容
            MissionItem lMissionItem = this.mMissionItemList[0];
            // iTimeIndex must be 0 to 2 to index the three time texts. The star value is index +
            // 1, so Hard (2) shows 3.
            lMissionItem.SetMissionText(this.mTimeTextList[iTimeIndex], false);
            lMissionItem.SetStarVal(iTimeIndex + 1);

            // メニューの選択を切り替える
            if (this.mMenu.SelectIndex != iTimeIndex)
            {
                // イベントを先に呼び出すことでリストの更新を行う
                this.mMenu.OnChangeSelect.Invoke(iTimeIndex, null);

                // Invoking with a null menu marks the change as programmatic, so _ChangeTime stays
                // silent.
                this.mMenu.SelectIndex = iTimeIndex;
            }
            else if (iForceRefresh == true)
            {
                // With iForceRefresh the event fires even when the index is unchanged, which
                // reruns the saving and timer reset when UpdateSystemFlg is set.
                this.mMenu.OnChangeSelect.Invoke(iTimeIndex, null);
            }
        }

        // 矢印を消去する
        public void ClearArrow()
        {
            this.mArrowGUIList[0].Active = false;
            this.mArrowGUIList[1].Active = false;
        }

        // ディスプレイの初期化
        protected override void _InitializeDisplay()
        {
            // 持ち時間用テキストリストの初期化
            MultiLanguageTextManager lLangMan = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            string[] lKeyList = { "Easy", "Normal", "Hard" };
            for (int i = 0; i < 3; i++)
            {
                // Builds the keys ADV_RD_TimeEasy, ADV_RD_TimeNormal and ADV_RD_TimeHard, so index
                // 0 is Easy and index 2 is Hard.
                this.mTimeTextList[i] = lLangMan.GetText("ADV_RD_Time" + lKeyList[i], new string[] {});
            }

            // ミッションタイトルの設定
            DLGUI lMissionTitleGUI = this.mWindowGUI.GetGUI("MissionTitle");
            string lScoreTitle = lLangMan.GetText("ADV_RD_ScoreTitle", new string[] {});

            // 他言語対応
            if (!SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP())
            {
                // For languages other than Japanese, the default title is hidden and
                // MissionTitleEx shows the same text.
                lMissionTitleGUI.Active = false;
                lMissionTitleGUI = this.mWindowGUI.GetGUI("MissionTitleEx");
                lMissionTitleGUI.Active = true;
            }
            lMissionTitleGUI.Components.Text.SetText(lScoreTitle);

            // 矢印の初期化
            DLGUI lArrowGroup = this.mWindowGUI.GetGUI("ArrowGroup");
            this.mArrowGUIList[0] = lArrowGroup.GetGUI("Up");
            this.mArrowGUIList[1] = lArrowGroup.GetGUI("Down");

            // 難易度メニューの初期化
            this.mMenu = this.mWindowGUI.FindObject("MissionGroup").GetComponent<SelectMenu>();
            // From here on, every selection change, whether from the menu or from SetTime, reaches
            // _ChangeTime.
            this.mMenu.OnChangeSelect.AddListener(this._ChangeTime);
        }

        // メニューの選択変更時の処理
        private void _ChangeTime(int iSelectIndex, SelectMenu iMenu)
        {
            // ミッション内容
            MissionItem lMissionItem = this.mMissionItemList[0];
            lMissionItem.SetMissionText(this.mTimeTextList[iSelectIndex], false);
            lMissionItem.SetStarVal(iSelectIndex + 1);

            // 矢印
            this.mArrowGUIList[0].Active = (iSelectIndex > 0);
            // Arrows show which way the selection can still move. Index 0 hides Up, index 2 hides
            // Down, and index 1 shows both.
            this.mArrowGUIList[1].Active = (iSelectIndex < 2);

            // 手動で変更を行った際はサウンドを鳴らす
            if (iMenu != null)
            {
                // A non-null menu means the SelectMenu itself changed the selection. SetTime
                // passes null and makes no sound.
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
            }

            // システムを更新する場合、難易度の保存を行う
            if (this.mUpdateSystemFlg == true)
            {
                Property lProperty = Singleton<Property>.Instance;
                // The saved difficulty is clamped to the 0 to 2 range.
                int lDifficulty = Mathf.Clamp(iSelectIndex, 0, 2);
                lProperty.GameSetting.AdventureSetting.SetDifficulty(lDifficulty);

                // タイマーのリセット
                GameFramework.Instance.InitTimer();
            }
        }

        // 時間変更からシステムを更新するかどうか
        public bool UpdateSystemFlg
        {
            get { return this.mUpdateSystemFlg; }
            set { this.mUpdateSystemFlg = value; }
        }
    }
}
