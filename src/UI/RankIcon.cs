/*
 * Shows a rank sprite on the child GUI named Icon: the PlayRank value indexes IconImageList, None
 * hides the icon, and SetSSRankIcon always uses the list's last sprite.
 */
using UnityEngine;
using DORLABEX;
using PCE2.Define;

namespace UI{
public class RankIcon : MonoBehaviour {
	private DORLABEX.DLGUI mIconGUI;

	public Sprite[] IconImageList = new Sprite[7]; 

	void Awake()
	{
		mIconGUI = this.GetGUI("Icon");

		// 何も表示させないよう初期化
		SetRankIcon(PlayRank.None);
	}

	public void SetRankIcon(PlayRank iRank)
	{
		mIconGUI.Active = iRank != PlayRank.None;

		if(mIconGUI.Active)
			mIconGUI.SetImage(IconImageList[(int)iRank] );
	}

	public void SetSSRankIcon()
	{
		mIconGUI.Active = true;
		mIconGUI.SetImage(IconImageList[IconImageList.Length - 1]);
	}
}

}
