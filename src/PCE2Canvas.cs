/*
 * Tags a Canvas with a type so that CanvasManager can find it. In render-texture mode, every
 * canvas except MAIN_RENDER_TEX is switched to screen-space-camera rendering at a constant pixel
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvasをラップしたクラス用いくつかのキャンバスタイプを持っている
/// </summary>
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(Canvas))]
public class PCE2Canvas : MonoBehaviour {
    
    public enum CanvasType {
        DEFAULT,            //キャンバスタイプの指定なし
        UI,                 //背景に表示
        UI_FRONT,           //前景に表示(Overlay)
        UI_3D,              //前景に表示(Screen_Space_Camera)
        DIALOG,             //確認ダイアログ
        RESULT,             //リザルト画面
        MAIN_RENDER_TEX,    //ゲーム中のレンダリングテクスチャ
        GAME_TOP,           //ゲーム中の最前景UI
        GAME_BACK,          //ゲーム中の背景UI
        GAME_POWER_GAUGE,   //ゲーム中のパワーゲージ
        MAZE_RENDER_TEX,    //メイズブロック画面用
    }

    [SerializeField]
    private CanvasType _type;       //インスペクタでタイプを指定する
    /// <summary>
    /// Set in Awake, so the Canvas property returns null if it is read before then.
    /// </summary>
    private Canvas _canvas;         //キャンバスコンポーネント
    public CanvasType Type {        //外部からタイプを取得できるようにする
        get { return _type; }
    }
    public Canvas Canvas {        //外部からキャンバスを取得できるようにする
        get { return _canvas; }
    }

    void Awake() {
        _canvas = GetComponent<Canvas>();
        if(SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode) {
            // The main render-texture canvas keeps the settings from its inspector.
            if(Type != CanvasType.MAIN_RENDER_TEX) {
                if (_canvas != null) {
                    _canvas.renderMode = RenderMode.ScreenSpaceCamera;
                }
                var canvasScaler = GetComponent<CanvasScaler>();
                if (canvasScaler != null) {
                    // Drops scaling against a reference resolution, so the UI is laid out at 1:1
                    // pixels.
                    canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                }
            }
        }
    }

}
