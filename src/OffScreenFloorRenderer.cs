/*
 * Each frame aims the attached camera at the floor render texture, or at the shared bloom texture
 * in single-texture mode. In that mode, if the boss off-screen camera exists and is active, the
 * floor image goes through the shared floor blend material with RenderOffScreenRT.FloorAlpha.
 * Otherwise, and in the separate-texture mode, it is copied unchanged.
 */
using UnityEngine;

/// <summary>
/// 床を描画するオフスクリーンのカメラ
/// </summary>
[RequireComponent(typeof(Camera))]
public class OffScreenFloorRenderer : MonoBehaviour {
	private Camera _camera = null;

	private void Awake() {
		_camera = GetComponent<Camera>();
	}

	private void Update() {
		if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BLOOM);
		}
		else {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.FLOOR);
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture dest) {
		if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
			var camera = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_BOSS);
			if (camera == null || !camera.gameObject.activeSelf) {
				Graphics.Blit(source, dest);
			}
			else {
				var blendMaterial = RenderOffScreenRT.GetBlendFloorMaterial();
				// The alpha is set just before this blit because the material is static and shared
				// with RenderOffScreenRT, which writes the same property.
				blendMaterial.SetFloat(RenderOffScreenRT.GetNameIdAlpha(), RenderOffScreenRT.FloorAlpha);
				Graphics.Blit(source, dest, blendMaterial);
			}
		}
		else {
			Graphics.Blit(source, dest);
		}
	}
}
