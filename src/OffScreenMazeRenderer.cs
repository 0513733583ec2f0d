/*
 * Each frame aims the attached camera at the maze render texture, or at the shared bloom texture
 * in single-texture mode. In that mode its image passes through RenderOffScreenRT's blend
 * material; otherwise it is copied unchanged.
 */
using UnityEngine;

/// <summary>
/// 迷路を描画するオフスクリーンのカメラ
/// </summary>
[RequireComponent(typeof(Camera))]
public class OffScreenMazeRenderer : MonoBehaviour {
	private Camera _camera = null;

	private void Awake() {
		_camera = GetComponent<Camera>();
	}

	private void Update() {
		if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BLOOM);
		}
		else {
			_camera.targetTexture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.MAZE);
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture dest) {
		if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
			// This static material is created in RenderOffScreenRT.Awake from its serialized
			// shader.
			var blendMaterial = RenderOffScreenRT.GetBlendMaterial();
			Graphics.Blit(source, dest, blendMaterial);
		}
		else {
			Graphics.Blit(source, dest);
		}
	}
}
