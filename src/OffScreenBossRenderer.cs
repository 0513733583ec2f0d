/*
 * Each frame points the attached camera at the boss render texture, or at the shared bloom texture
 * when one texture is used for bloom. It copies its image through unchanged, and RenderOffScreenRT
 * later adds that texture to the main image.
 */
using UnityEngine;

/// <summary>
/// ボスだけを描画するオフスクリーンのカメラ
/// </summary>
[RequireComponent(typeof(Camera))]
public class OffScreenBossRenderer : MonoBehaviour {
	private Camera _camera = null;

	private void Awake() {
		_camera = GetComponent<Camera>();
	}

	private void Update() {
		if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BLOOM);
		}
		else {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BOSS);
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture dest) {
		Graphics.Blit(source, dest);
	}
}
