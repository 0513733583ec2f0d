/*
 * Post-process on the main camera that adds the off-screen layers to its image. Awake builds the
 * shared static blend materials once from the serialized shaders and caches the _Alpha property
 * ID. OnRenderImage copies the source into a temporary texture. In single-texture mode it then
 * adds the bloom texture; otherwise it adds the boss, floor and maze textures from whichever
 * off-screen cameras are active. Finally it writes to the destination and releases the temporary
 * texture.
 */
using UnityEngine;
using PCE2.Define;

/// <summary>
/// オフスクリーンレンダリング.
/// 遅延描画
/// </summary>
public class RenderOffScreenRT : MonoBehaviour {
	[SerializeField] private Shader _shader;
	[SerializeField] private Shader _shaderFloor;

	/// <summary>
	/// Static so the off-screen renderers can fetch them. Each is created only by the first
	/// instance that has its shader set.
	/// </summary>
	private static Material _matBlend = null;
	private static Material _matBlendFloor = null;
	private static int _nameIdAlpha = 0;

	public static Material GetBlendMaterial() {
		return _matBlend;
	}

	public static Material GetBlendFloorMaterial() {
		return _matBlendFloor;
	}

	public static int GetNameIdAlpha() {
		return _nameIdAlpha;
	}

	private void Awake () {
		if (_shader != null && _matBlend == null) {
			_matBlend = new Material(_shader);
		}
		if (_shaderFloor != null && _matBlendFloor == null) {
			_matBlendFloor = new Material(_shaderFloor);
		}

		// FloorAlpha goes back to 1 whenever an instance wakes.
		FloorAlpha = 1.0f;
		_nameIdAlpha = Shader.PropertyToID("_Alpha");
	}

	private void OnRenderImage(RenderTexture source, RenderTexture dest) {
		// Matches the source's size, depth, format and anti-aliasing, so the layers blend at full
		// resolution.
		var renderTexture = RenderTexture.GetTemporary(
			source.width,
			source.height,
			source.depth,
			source.format,
			RenderTextureReadWrite.Default,
			source.antiAliasing
		);

		Graphics.Blit(source, renderTexture);

		if (_matBlend != null) {
			if (RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM) {
				var texture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BLOOM);
				// 描画結果を合成
				// _SecTex の RGB 値をそのまま _BaseTex に加算して合成するシェーダーで処理
				Graphics.Blit(texture, renderTexture, _matBlend);
			}
			else {
				// 事前にボスキャラのカメラで _OffScreenBossTex にボスキャラだけを描画させる
				// ボスを描画する前にCameraのClearFlagsをSolid Colorにしてクリア色を黒(0, 0, 0, 0)にしておく
				// 合成するときはそのクリア色に向かてBlendして合成する
				var camera = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_BOSS);
				if (camera != null && camera.gameObject.activeSelf) {
					var texture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.BOSS);
					// 描画結果を合成
					// _SecTex の RGB 値をそのまま _BaseTex に加算して合成するシェーダーで処理
					Graphics.Blit(texture, renderTexture, _matBlend);
				}

				// 事前に床のカメラで _OffScreenFloorTex に床だけを描画させる
				camera = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR);
				if (camera != null && camera.gameObject.activeSelf) {
					var texture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.FLOOR);
					// 描画結果を合成
					// _SecTex の RGBA 値に _Alpha を乗算した値を _BaseTex に加算して合成するシェーダーで処理
					_matBlendFloor.SetFloat(GetNameIdAlpha(), FloorAlpha);
					Graphics.Blit(texture, renderTexture, _matBlendFloor);
				}

				// Clears depth only and keeps color, before the maze layer is added.
				GL.Clear(true, false, RenderConstants.ColorZero);

				// _OffScreenTex に迷路だけを描画させる
				camera = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_MAZE);
				if (camera != null && camera.gameObject.activeSelf) {
					var texture = RenderTextureManager.Instance.GetRenderTexture(RenderTextureManager.TypeLabel.MAZE);
					// 描画結果を合成
					// _SecTex の RGB 値をそのまま _BaseTex に加算して合成するシェーダーで処理
					Graphics.Blit(texture, renderTexture, _matBlend);
				}
			}
		}

		Graphics.Blit(renderTexture, dest);

		// Each GetTemporary in this method is paired with this release.
		RenderTexture.ReleaseTemporary(renderTexture);
	}

	/// <summary>
	/// フロアの透明度
	/// </summary>
	public static float FloorAlpha { set; get; }
}
