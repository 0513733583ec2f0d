/*
 * Collects each PCE2Canvas in the scene once, in Awake, and answers lookups by canvas type from
 * that list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// シーンに配置されたキャンバスを管理するマネージャ
/// キャンバスのタイプによってそのキャンバスがシーン上のどのキャンバスかを判別できるようにする
/// </summary>
public class CanvasManager : SingletonMonoBehaviour<CanvasManager> {

    //シーンに配置されたキャンバスのリスト
    private List<PCE2Canvas> _canvasList = new List<PCE2Canvas>();

    /// <summary>
    /// シーンから指定したキャンバスタイプのキャンバスを返す
    /// </summary>
    /// <param name="type">キャンバスのタイプ</param>
    /// <returns>キャンバス</returns>
    public Canvas FindCanvas(PCE2Canvas.CanvasType type) {
        // Returns the first canvas of the requested type, or null if there is none. Canvases
        // created after Awake are never listed.
        PCE2Canvas[] canvasArray = _canvasList.Where(c => c.Type == type).ToArray();
        if (canvasArray.Length > 0) {
            return canvasArray[0].Canvas;
        }
        return null;
    }

    // Use this for initialization
    void Awake() {
        //シーンに配置されている全てのキャンバスをリストに登録
        foreach (PCE2Canvas pCanvas in FindObjectsOfType<PCE2Canvas>()) {
            _canvasList.Add(pCanvas);
        }
    }

}
