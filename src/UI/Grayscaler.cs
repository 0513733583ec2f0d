/*
 * Darkens a UI object and its descendants and can restore them. Initialize takes a snapshot of
 * each Image and Text on the target and on its children, with their current colours and, for
 * images, their materials. Grayscale switches images to the stored material and scales colours by
 * a brightness factor. Reset writes the snapshots back. Later colour changes are overwritten by
 * either call, because snapshots are taken only in Initialize. Entries whose component is null or
 * destroyed are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// グレースケール処理
    /// </summary>
    public class Grayscaler
    {
        // イメージ用情報
        public class ImageInfo
        {
            public Image Image;
            public Color InitColor;
            public bool Active;
            public Material InitMaterial;
        }

        // テキスト情報
        public class TextInfo
        {
            public Text Text;
            public Color InitColor;
            public bool Active;
        }

        // グレースケール用のマテリアル
        private Material mMaterial;
        // イメージ情報リスト
        private List<ImageInfo> mImageInfoList = new List<ImageInfo>();
        // テキスト情報リスト
        private List<TextInfo> mTextInfoList = new List<TextInfo>();

        // イメージ情報リストの取得
        public List<ImageInfo> ImageInfoList
        {
            get { return this.mImageInfoList; }
            set { this.mImageInfoList = value; }
        }

        // テキスト情報リストの取得
        public List<TextInfo> TextInfoList
        {
            get { return this.mTextInfoList; }
            set { this.mTextInfoList = value; }
        }

        // 初期化
        public void Initialize(GameObject iTargetObject, Material iMaterial = null)
        {
            // 子オブジェクトも探索対象に入れる
            List<GameObject> lChildrenObjectList = iTargetObject.GetChildren(true);

            // イメージ系の設定を随時追加していく
            Image lImage = iTargetObject.GetComponent<Image>();
            // The target's own components are added before its children's. The lists are appended
            // to and never cleared, so a second Initialize adds duplicate entries for the same
            // components.
            if (lImage != null)
            {
                this._AddImage(lImage);
            }

            // Only children that carry an Image are kept, and their Image components are taken in
            // the order GetChildren returns them.
            foreach (Image iImage in lChildrenObjectList.Where(iObject => iObject.HasComponent<Image>()).Select(iObject => iObject.GetComponent<Image>()))
            {
                this._AddImage(iImage);
            }

            // 文字
            Text lText = iTargetObject.GetComponent<Text>();
            if (lText != null)
            {
                this._AddText(lText);
            }

            foreach (Text iText in lChildrenObjectList.Where(iObject => iObject.HasComponent<Text>()).Select(iObject => iObject.GetComponent<Text>()))
            {
                this._AddText(iText);
            }

            // マテリアルの更新
            this.mMaterial = iMaterial;
        }

        // リセット
        public void Reset()
        {
            // イメージ系
            foreach (ImageInfo lInfo in this.mImageInfoList.Where(iImageInfo => iImageInfo.Image != null))
            {
                // Restores both the material and the colour captured at Initialize.
                lInfo.Image.material = lInfo.InitMaterial;
                lInfo.Image.color = lInfo.InitColor;
            }

            // テキスト系
            foreach (TextInfo lInfo in this.mTextInfoList.Where(iTextInfo => iTextInfo.Text != null))
            {
                lInfo.Text.color = lInfo.InitColor;
            }
        }

        // グレースケール変換処理
        public void Grayscale(float iBrightness = 1.0f)
        {
            // イメージ系へのマテリアル設定
            foreach (ImageInfo lInfo in this.mImageInfoList.Where(iImageInfo => iImageInfo.Image != null))
            {
                // Images get the grayscale material, which may be null if Initialize received
                // none. Texts below are only darkened in colour.
                lInfo.Image.material = this.mMaterial;

                // 色の明るさ設定及びアルファ値は引き継ぐ
                Color lResultColor = lInfo.InitColor * iBrightness;
                // Color * float scales all four channels, so alpha is put back. For example,
                // InitColor (1, 0.5, 0.2, 0.8) at brightness 0.3 becomes (0.3, 0.15, 0.06, 0.8).
                lResultColor.a = lInfo.InitColor.a;
                lInfo.Image.color = lResultColor;
            }

            foreach (TextInfo lInfo in this.mTextInfoList.Where(iTextInfo => iTextInfo.Text != null))
            {
                // 色の明るさ設定及びアルファ値は引き継ぐ
                Color lResultColor = lInfo.InitColor * iBrightness;
                lResultColor.a = lInfo.InitColor.a;
                lInfo.Text.color = lResultColor;
            }
        }

        // テキスト情報を削除する
        public void RemoveText(Text iText)
        {
            // Removes only the first entry for this Text and does nothing if there is none.
            // Afterwards Grayscale and Reset no longer touch that Text.
            int lIndex = this.mTextInfoList.FindIndex(iTextInfo => iTextInfo.Text == iText);
            if (lIndex != -1)
            {
                this.mTextInfoList.RemoveAt(lIndex);
            }
        }

        // イメージ情報の追加
        private void _AddImage(Image iImage)
        {
            ImageInfo lInfo = new ImageInfo();
            lInfo.Image = iImage;
            lInfo.InitColor = iImage.color;
            lInfo.InitMaterial = iImage.material;
            lInfo.Active = true;
            this.mImageInfoList.Add(lInfo);
        }

        // テキスト情報の追加
        private void _AddText(Text iText)
        {
            TextInfo lInfo = new TextInfo();
            lInfo.Text = iText;
            lInfo.InitColor = iText.color;
            lInfo.Active = true;
            this.mTextInfoList.Add(lInfo);
        }
    }
}
