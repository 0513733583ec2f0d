/*
 * Lays out a row or column of star icons inside a child object named "StarList" and marks how many
 * of them are filled. Initialize must run first: it stores the GridLayoutGroup and reads the
 * default star size and gap from StarList's own size and spacing. The properties then set the star
 * count, filled count, colour, size and gap. Refresh writes size and gap back into the grid,
 * widens this object if the stars would not fit, and rebuilds every star from StarPrefab.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DORLABEX;

/// <summary>
/// スコアアタックのコース選択画面で表示する★を管理するクラス.
/// </summary>
public class StarGrid : MonoBehaviour
{
	// OuterGameに存在するスター１つのImage　この大きさを基準にスターのサイズが変わる
	public GameObject StarPrefab;

	// 最大個数
	int mMaxStarValue;
	// 表示する個数
	int mDisplayStarValue;
	// スターのサイズ
	float mStarSize;
	// スター間の間隔
	float mPadding;
	// StarListGrid(OuterGame側UIオブジェクト)のGridLayoutGroupコンポーネント
	GridLayoutGroup mGridLayoutGroup;

	// スターがシルバーかゴールドか　true:シルバー
	bool mIsSilverStar = true;

	// スターリスト
	List<DLGUI> mStarList = new List<DLGUI>();

	// 横方向のスターグリッドかどうか
	bool mHorizontalGrid = true;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="iHorizontalGrid">横方向のスターグリッドかどうか</param>
	public void Initialize(bool iHorizontalGrid)
	{
		mHorizontalGrid = iHorizontalGrid;

		// StarListオブジェクトの取得
		DLGUI gui = this.GetGUI("StarList");
		mGridLayoutGroup = gui.GameObject.GetComponent<GridLayoutGroup>();

		// StarListオブジェクトのサイズから、引数の情報をもとにスターのサイズ取得
		Vector2 starListGuiSize = gui.GetSize();
		// The star size comes from the cross axis: a horizontal grid uses StarList's height, so
		// the stars are square cells as tall as the strip.
		mStarSize = iHorizontalGrid ? starListGuiSize.y : starListGuiSize.x;

		// StarListオブジェクトのGridLayoutGroupから、引数の情報をもとにスター間の間隔を取得
		Vector2 spacing = mGridLayoutGroup.spacing;
		// The gap comes from the main axis only, x for a horizontal grid and y for a vertical one.
		mPadding = iHorizontalGrid ? spacing.x : spacing.y;
	}

	/// <summary>
	/// スター再描画
	/// </summary>
	public void Refresh()
	{
		// スターの描画に使うパラメータを受け渡し
		Vector2 spacing = mGridLayoutGroup.spacing;
		if (mHorizontalGrid) {
			// The gap is written through the Padding property, so a value set after Initialize
			// replaces the one read from the layout.
			spacing.x = Padding;
		} else {
			spacing.y = Padding;
		}
		mGridLayoutGroup.spacing = spacing;
		mGridLayoutGroup.cellSize = new Vector2(mStarSize, mStarSize);

		if (mMaxStarValue > 0) {
			Vector2 guiSize = this.GetGUI().GetSize();
			float gridLength = mHorizontalGrid ? guiSize.x : guiSize.y;
			// The length needed for all stars is size times count plus one gap fewer than the
			// count. For example, size 20, gap 5 and 4 stars give 80 + 15 = 95. The object only
			// ever grows to this length; a longer one is left as is.
			float minLimit = mStarSize * mMaxStarValue + mPadding * (mMaxStarValue - 1);
			if (gridLength < minLimit) {
				if (mHorizontalGrid) {
					this.GetGUI().SetWidth(minLimit);
				} else {
					this.GetGUI().SetHeight(minLimit);
				}
			}
		}

		// The list and the old children are cleared before rebuilding, so calling Refresh again
		// does not pile up duplicate stars.
		mStarList.Clear();

		// すでにあるスター個数分のデータを削除
		DLGUI starListGui = this.GetGUI("StarList");
		starListGui.RemoveChildren();
		// Silver stars use white text and gold stars use yellow.
		Color textColor = mIsSilverStar ? Color.white : Color.yellow;

		// スター個数分のスターを生成
		foreach (int starIndex in Enumerable.Range(0, mMaxStarValue)) {
			GameObject starObject = GameObject.Instantiate(StarPrefab);
			starObject.name = "Star" + (starIndex + 1);
			starObject.SetParent(starListGui.GameObject, false);
			DLGUI starGui = new DLGUI(starObject);
			mStarList.Add(starGui);
			DLGUI textGui = starGui.GetGUI("Text");
			// Stars below the display count are filled, so 5 stars with 3 to display give ★★★☆☆. A
			// display count at or above the maximum fills every star, and a maximum of zero
			// creates none.
			textGui.SetText( (starIndex < mDisplayStarValue) ? "★" : "☆");
			textGui.SetTextColor(textColor);
		}
	}

	/// <summary>
	/// 最大星個数
	/// </summary>
	public int MaxStarValue
	{
		get
		{
			return mMaxStarValue;
		}
		set
		{
			mMaxStarValue = value;
		}
	}

	/// <summary>
	/// 表示するスターの個数
	/// </summary>
	public int DisplayStarValue
	{
		get
		{
			return mDisplayStarValue;
		}
		set
		{
			mDisplayStarValue = value;
		}
	}

	/// <summary>
	/// スターがシルバーかゴールドか　true:シルバー
	/// </summary>
	public bool IsSilverStar
	{
		get
		{
			return mIsSilverStar;
		}
		set
		{
			mIsSilverStar = value;
		}
	}

	/// <summary>
	/// スターのサイズ
	/// </summary>
	public float StarSize
	{
		get
		{
			return mStarSize;
		}
		set
		{
			mStarSize = value;
		}
	}

	/// <summary>
	/// スター間の間隔
	/// </summary>
	public float Padding
	{
		get
		{
			return mPadding;
		}
		set
		{
			mPadding = value;
		}
	}

	/// <summary>
	/// スターリスト
	/// </summary>
	public List<DLGUI> StarList
	{
		get
		{
			return mStarList;
		}
		private set
		{
			mStarList = value;
		}
	}
}
