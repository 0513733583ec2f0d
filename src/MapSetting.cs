/*
 * Stores one converted map: a runtime block array, an editor block-type array, grid dimensions,
 * nest, start, warp, fruit and junction coordinates, cookie counts and a conversion timestamp held
 * as a long. Every field is public and unvalidated. Keeping the arrays consistent with the width
 * and height is left to whatever code writes the asset.
 */
using System;
using UnityEngine;
using PCE2.MapData;
using PCE2.Pattern;

/**
* @brief マップ情報
*/

// マップ情報設定クラス
public class MapSetting : ScriptableObject {
    
    #region ゲーム用フィールド

    [SerializeField]
    public MapBlockInfo[] m_BlockBuffer;
    public string m_MapName = string.Empty;
    public UnityEngine.Object m_MaskFloor = null;

    #endregion

    /// <summary>
    /// エディタ用
    /// </summary>
    #region エディタ用
    [SerializeField]
    public MapBlockTypeInfo[] m_BlockTypeBuffer;
    #endregion

    #region 基本情報
    //横縦マップサイズ
    public int m_MapWidth;
    public int m_MapHeight;

    //巣座標
    public int m_NestPosX;
    public int m_NestPosY;

    // パックマンの初期座標
    public int m_PacmanPosX;
    public int m_PacmanPosY;

    // ワープ座標（左右端）
    public int m_WarpXMin;
    public int m_WarpXMax;
    public int m_WarpYMin;
    public int m_WarpYMax;

    // フルーツの出現座標
    public int m_FruitPosX;
    public int m_FruitPosY;

    // 分岐座標
    public int[] m_JunctionsX;
    public int[] m_JunctionsY;
    #endregion

    #region ゲーム用情報
    // クッキー数
    public int m_CookieNum;
    public int m_ExCookieNum;
    #endregion

    #region 更新時刻
    public long m_ConvertDateTime;
    #endregion
}
