/*
 * Builds the grid of a score graph. Initialize looks up the header, graph and inner and outer
 * group objects. CreateScoreGrid lays out one label and one horizontal line per score, and
 * CreateFruitsGrid lays out one vertical column per sprite, widening the graph past 20 columns.
 * The getters read what those calls built, so Initialize must run first, and GetMaxScore and
 * GetScorePosition need a prior CreateScoreGrid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX;

namespace UI
{
    public class GridGraphSystem : MonoBehaviour
    {
        public GameObject ScoreLinePrefab;
        public GameObject ScoreLabelPrefab;
        public GameObject FruitsLinePrefab;

        /// <summary>
        /// Extra pixels added to the graph width by the latest widening; CreateFruitsGrid subtracts
        /// it to recover the unwidened width.
        /// </summary>
        private float mExpandWidth = 0f;
        private GameObject mInnerGroupObject = null;
        private GameObject mOuterGroupObject = null;

        private GameObject[] mScoreLabelObjectList = null;
        private GameObject[] mScoreGridObjectList = null;
        private GameObject[] mFruitsGridObjectList = null;

        private DLGUI mGraphGUI = null;
        private DLGUI mHeaderGroupGUI = null;
        private DLGUI mFieldGUI = null;

        /// <summary>
        /// Ratio of widened to unwidened graph width; it stays 1 until more than 20 fruit columns
        /// are laid out.
        /// </summary>
        private float mScaleWidth = 1f;
        /// <summary>
        /// Holds the list last passed to CreateScoreGrid by reference, not as a copy, and is empty
        /// until then.
        /// </summary>
        List<int> mScoreBorderList = new List<int>();

        public float ExpandWidth
        {
            get { return mExpandWidth; }
            private set { mExpandWidth = value; }
        }
        public GameObject InnnerGroupObject
        {
            get { return mInnerGroupObject; }
            private set { mInnerGroupObject = value; }
        }
        public GameObject OuterGroupObject
        {
            get { return mOuterGroupObject; }
            private set { mOuterGroupObject = value; }
        }
        public GameObject[] ScoreLabelObjectList
        {
            get { return mScoreLabelObjectList; }
            private set { mScoreLabelObjectList = value; }
        }
        public GameObject[] ScoreGridObjectList
        {
            get { return mScoreGridObjectList; }
            private set { mScoreGridObjectList = value; }
        }
        public GameObject[] FruitsGridObjectList
        {
            get { return mFruitsGridObjectList; }
            private set { mFruitsGridObjectList = value; }
        }

        public float ScaleWidth
        {
            get { return mScaleWidth; }
            set { mScaleWidth = value; }
        }

        // Use this for initialization
        public void Initialize()
        {
            mHeaderGroupGUI = this.GetGUI("HeaderGroup");
            mGraphGUI = this.GetGUI("GraphGroup/Mask/Graph");

            mInnerGroupObject = mGraphGUI.FindObject("InnerGroup");
            mOuterGroupObject = mGraphGUI.FindObject("OuterGroup");

            mFieldGUI = mInnerGroupObject.ToGUI();
        }

        // スコアグリッド作成
        public void CreateScoreGrid(List<int> iScoreList)
        {
            // Existing labels and lines are removed first, so repeated calls rebuild the grid
            // rather than stack it.
            mHeaderGroupGUI.RemoveChildren();
 
            DLGUI groupGUI = mGraphGUI.GetGUI("HorizontalGridGroup");
            groupGUI.RemoveChildren();

            int gridCount = iScoreList.Count;

            mScoreLabelObjectList = new GameObject[gridCount];
            mScoreGridObjectList = new GameObject[gridCount];

            foreach (int i in Enumerable.Range(0, gridCount))
            {

                GameObject labelobj = Instantiate(ScoreLabelPrefab);
                labelobj.name = "HGridLabel" + i.ToString();

                mHeaderGroupGUI.AddChild(labelobj);


                // Rows are filled in reverse: for [100, 200, 300], i=0 shows 300, i=1 shows 200
                // and i=2 shows 100.
                int score = iScoreList[iScoreList.Count - i - 1];

                // Zero or negative scores get an empty label.
                string scoreStr = (score > 0) ? score.NumberFormat() : string.Empty;

                labelobj.ToGUI().GetGUI("TextGroup/ScoreText").SetText(scoreStr);


                mScoreLabelObjectList[i] = labelobj;



                GameObject obj = Instantiate(ScoreLinePrefab);
                obj.name = "HGrid" + i.ToString();

                // デフォルトのラインの数値はなし
                if (i == 0)
                {
                    obj.FindObject("Line").ToGUI().SetAlpha(0f);
                }

                groupGUI.AddChild(obj);

                mScoreGridObjectList[i] = obj;
            }

            mScoreBorderList = iScoreList;
        }

        public int GetMaxScore()
        {
            // The last element is the top of the scale, and an empty list makes the indexer throw.
            return mScoreBorderList[mScoreBorderList.Count-1];
        }


        public float GetScorePosition(int iScore)
        {
            // The mapping is linear: with a max of 300 and an inner height of 600, a score of 150
            // sits at 300.
            float rate = (float)iScore / (float)GetMaxScore();
            return mInnerGroupObject.ToGUI().GetHeight() * rate;
        }



        // フルーツグリッド作成
        public void CreateFruitsGrid(List<Sprite> iFruitsImageList)
        {
            DLGUI groupGUI = mGraphGUI.GetGUI("VerticalGridGroup");
            groupGUI.RemoveChildren();

            int gridCount = iFruitsImageList.Count;

            // ここで20形より縦長でたら広げる
            //-------------------------
            int deltaCount = gridCount - 20;
            // With a base width of 800 and 25 sprites, deltaCount is 5, the expansion is 5 * 40 =
            // 200, the new width is 1000 and ScaleWidth is 1.25, so each column keeps one
            // twentieth of the base width. At 20 or fewer sprites, the width, ExpandWidth and
            // ScaleWidth keep their earlier values.
            if(deltaCount > 0)
            {
                // 広げるピクセル数
                float widht = mGraphGUI.GetWidth() - mExpandWidth;
                mExpandWidth = deltaCount * (widht / 20);

                // 広げた後のグリッド幅
                float newWidht = widht + mExpandWidth;

                // Scale
                mScaleWidth = newWidht / widht;

                // 広げる
                mGraphGUI.SetWidth(newWidht);
            }
            //-------------------------
			int max = iFruitsImageList.Count;
            // More than 10 sprites shrinks each fruit image to 48 by 48.
            bool isLarge = max > 10;
            
            mFruitsGridObjectList = new GameObject[max];
            
            foreach (int j in Enumerable.Range(0, max))
            {
                GameObject obj = Instantiate(FruitsLinePrefab);
                obj.name = "VGrid" + j.ToString();
                groupGUI.AddChild(obj);

                mFruitsGridObjectList[j] = obj;

                DLGUI frutisgui = obj.ToGUI().GetGUI("Fruits");


                // イメージが10より多いならサイズ変更
                if (isLarge)
                {
                    frutisgui.SetSize(new Vector2(48, 48));
                }

                // 該当するものがなければ非表示
                frutisgui.Active = (iFruitsImageList[j] != null) ? true : false;
                
                // Fruitsを設定
                frutisgui.SetImage(iFruitsImageList[j]);

                // 最終グリッドの場合、ラインを非表示
                if (j + 1 == max)
                {
                    obj.ToGUI().GetGUI("Line").Active = false;
                }
            }
        }

        public float GetFluitsGridWidth()
        {
            // Reads the first column by its generated name, so it needs a prior CreateFruitsGrid
            // with at least one sprite.
            return mGraphGUI.GetGUI("VerticalGridGroup/VGrid0").GetWidth();
        }
        public Vector2 GetFieldSize()   { return mFieldGUI.GetSize(); }

    }
}
