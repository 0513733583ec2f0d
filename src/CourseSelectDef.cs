/*
 * Holds references, set in the Inspector, to the area toggle group and the text objects of a
 * course and area selection screen, with no behavior of its own.
 */
using UnityEngine;
using DORLABEX;

public class CourseSelectDef : MonoBehaviour
{
    //全体コンポーネント
    public DLToggleGroup AreaToggleGroup;
    //Area選択
    public GameObject AreaNameText;
    //Course選択
    public GameObject CourseNameText;
    //ぼくはこのステージにする
    public GameObject CourseSelectText;
    //ぼくはきみたちにする
    public GameObject AreaSelectText;
    //ONで食料表示
    public GameObject AreaMaxStarText;
    //これまでの食料
    public GameObject SumStarText;

}
