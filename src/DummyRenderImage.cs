/*
 * Copies the camera image through unchanged each frame, and switches itself off at start unless
 * the framework is in render-texture mode.
 */
using UnityEngine;

/// <summary>
/// 結果をテクスチャで出力するときに使う、ダミーレンダリング用クラス.
/// </summary>
public class DummyRenderImage : MonoBehaviour {
	void Start() {
		var mgr = Framework.Instance;
		if (!mgr.RenderTextureMode) {
			enabled = false;
			return;
		}
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination);
	}
}
