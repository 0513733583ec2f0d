/*
 * Leaves a trail of fading copies behind a UI object as it moves. Start records where the object
 * begins. Each Update first ages the existing copies: it fades those with time left and destroys
 * the ones that have expired. It then spawns a new copy at the current position if the object has
 * moved since the last recorded position. Refresh re-reads the recorded position, so a move made
 * before the next Update leaves no copy.
 */
using System.Collections.Generic;
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// 多重残像に見せる用にゴーストを作成するクラス
    /// </summary>
    public class BlurDummy : MonoBehaviour
    {
        // ゴーストの情報クラス
        private class CloneInfo
        {
            // ゴーストの残り時間
            public float RemainTime;
            // ゴーストのGUI
            public DLGUI CloneGUI;
        }

        // ゴーストを作成する対象のオブジェクト
        public GameObject CloneTargetObject;
        // ゴーストの子として作成する親オブジェクト
        public GameObject CloneParentObject;
        // ゴーストの残り時間
        public float RemainTime = 0.08f;

        // ゴーストの生成一覧
        private List<CloneInfo> mCloneInfoList = new List<CloneInfo>();
        // 現在の位置（初めは作成しない為、オブジェクトを移動中にフィールドが更新される）
        private Vector2 mCurrentPosition;
        // 作成対象のGUI
        private DLGUI mGUI;

        // Use this for initialization
        void Start()
        {
            this.mGUI = DORLABEX.Extensions.GetGUI(this);
            this.mCurrentPosition = this.mGUI.GetPosition();
        }
        
        // Update is called once per frame
        void Update()
        {
            // フレームのオフセット
            float lDeltaTime = Time.deltaTime;

            // The count is read once and the list is walked from the end, so RemoveAt on an
            // expired copy only shifts entries that have already been visited.
            int lCount = this.mCloneInfoList.Count;
            for (int i = 0; i < lCount; i++)
            {
                // 逆順に走査
                int lIndex = lCount - i - 1;

                // インスタンスの取得
                CloneInfo lInfo = this.mCloneInfoList[lIndex];
                lInfo.RemainTime -= lDeltaTime;

                // A live copy only fades, and its alpha falls linearly from 0.7 toward 0. With
                // RemainTime 0.08 and 0.04 left, alpha is 0.04 / 0.08 * 0.7 = 0.35.
                if (lInfo.RemainTime > 0.0f)
                {
                    // 残り時間がある間はアルファの更新のみ
                    float lAlpha = lInfo.RemainTime / this.RemainTime * 0.7f;
                    lInfo.CloneGUI.SetAlpha(lAlpha);
                }
                else
                {
                    // ゴーストの消去
                    GameObject.Destroy(lInfo.CloneGUI.GameObject);
                    this.mCloneInfoList.RemoveAt(lIndex);
                }
            }

            // 位置の変更が発生した場合、ゴーストを作成
            Vector2 lPosition = this.mGUI.GetPosition();
            // The new copy is made after the aging loop, so it starts with the full RemainTime and
            // is not aged during the frame it is born.
            if (this.mCurrentPosition != lPosition)
            {
                this._CreateClone(lPosition);
                this.mCurrentPosition = lPosition;
            }
        }

        // クローンを更新する
        public void Refresh()
        {
            this.mCurrentPosition = this.mGUI.GetPosition();
        }

        // ゴーストの作成
        private void _CreateClone(Vector2 iPosition)
        {
            CloneInfo lInfo = new CloneInfo();

            lInfo.RemainTime = this.RemainTime;

            // オブジェクトの実態を作成
            GameObject lResult = GameObject.Instantiate(this.CloneTargetObject);
            lResult.name = "Clone";

            // 残像効果用のクラスやアニメーションを消去
            lResult.RemoveComponent<BlurDummy>();
            lResult.RemoveComponent<DLEasingAnimationBase>();

            lInfo.CloneGUI = lResult.ToGUI();
            lInfo.CloneGUI.SetParent(this.CloneParentObject, false);
            // The copy goes under CloneParentObject at the position this object had during this
            // frame, and it stays there while it fades.
            lInfo.CloneGUI.SetPosition(iPosition);

            this.mCloneInfoList.Add(lInfo);
        }
    }
}
