/*
 * Shows one ghost score as a 3D TextMesh that faces the character camera, drifts up along the
 * camera's up axis and fades before hiding itself. Initialize reactivates and resets a pooled
 * instance, the owner calls _Update every frame, and Slide adds an extra upward push to popups not
 * yet fading. Scale is set from camera distance so the text keeps its on-screen size.
 */
using UnityEngine;
using System.Linq;

[RequireComponent (typeof (TextMesh))]
public class GhostScore : MonoBehaviour {
	private static readonly int _maxAddYFrameCount = 30;
	private static readonly float _addYOfOneCount = 0.1f;
	private static readonly float _addYOfAddOneCount = 0.2f;

	private Vector3 _initPos;
	private int _lifeCount;
	private int _delayDrawCountInverse;
	private Color _color;
	private UISettingParam _param;
	private Camera _camera;
	private TextMesh _textMesh;
	private MeshRenderer _meshRenderer;

	private float _addMoveMoment;
	private int _addYFrameCounter;

	private int _maxCount;

	private static readonly float _baseDistance = 40.0f;
	private static readonly float _baseFieldOfView = 60.0f;
	private static readonly float _baseScaleTangent = Mathf.Tan(_baseFieldOfView / 360f * Mathf.PI);

	private static Transform _uiHolder = null;

	void Awake(){
		_param = SingletonMonoBehaviour<Framework>.Instance.GetUISettingParam ();
		_camera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
		_textMesh = GetComponent<TextMesh> ();
		_textMesh.font = Singleton<FontManager>.Instance.GetFont(PCE2.Font.FontList.PACSTER_t_300);
		_textMesh.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", _textMesh.font.material.mainTexture);
	}

	public void Initialize(int score, Vector3 position, Vector3 firstScale, int lastScore, Color color){
		if(_param == null || _camera == null || _textMesh == null){
			return;
		}
		
		var posIn2d = _camera.WorldToViewportPoint(position);
		// The popup starts 5% of the viewport height above the eat point, at the same depth.
		posIn2d.y += 0.05f;
		_initPos = _camera.ViewportToWorldPoint(posIn2d);

		_lifeCount = _param._ghostScoreLifeFrame;
		_delayDrawCountInverse = _param._ghostScoreLifeFrame - _param._ghostScoreDelayDrawFrame;
		_textMesh.text = score.ToString();
		_color = color;
		_meshRenderer = GetComponent<MeshRenderer>();
		_meshRenderer.material.SetColor("_Color", _color);
		transform.position = position;
		transform.rotation = _camera.transform.rotation;
		// The angle is half the field of view in radians. Scaling by tan of it times depth, over
		// tan 30° at distance 40, keeps the on-screen size fixed: at 60 degrees and depth 80 the
		// factor is 2.
		transform.localScale = (Mathf.Tan (_camera.fieldOfView / 360f * Mathf.PI) * posIn2d.z) / (_baseScaleTangent * _baseDistance) * firstScale;
		
		_addMoveMoment = 0f;
		_addYFrameCounter = 0;
		
		_maxCount = _lifeCount;

		gameObject.SetActive(true);
	}

	public void _Update () {
		if(!gameObject.activeSelf){
			return;
		}

		if(_lifeCount <= _param._ghostScoreStartFadeFrame) {
			// Alpha drops by 1/startFade per frame, so a popup starting at alpha 1 reaches about 0
			// as its life ends.
			_color = new Color(_color.r, _color.g, _color.b, _color.a - 1.0f / _param._ghostScoreStartFadeFrame);
			_meshRenderer.material.SetColor("_Color", _color);
		}

		var rotation = _camera.transform.rotation;

		if (_addYFrameCounter > 0) {
			// Each Slide queues 30 frames, spent at ceil(pending/30) per update and 0.2 each, so
			// one push adds 6 units over 30 frames.
			int addFrame = ((_addYFrameCounter - 1) / _maxAddYFrameCount) + 1;

			_addMoveMoment += _addYOfAddOneCount * addFrame;
			_addYFrameCounter -= addFrame;
		}

		float melemY = _addMoveMoment + (_addYOfOneCount * (_maxCount - _lifeCount));
		transform.position = _initPos + rotation * (Vector3.up * melemY);
		if(_camera != null){
			transform.rotation = rotation;
		}
		_lifeCount--;

		if(_lifeCount <= 0){
			gameObject.SetActive(false);
		}
	}

	public void SetToHolder(){
		if(_uiHolder == null){
			// The holder is looked up once by name and cached statically; if none exists, the
			// popup stays unparented and the next call tries again.
			var res = UnityEngine.GameObject.FindObjectsOfType<Transform>().Where(o => o.name == "UIHolder").ToArray();
			if(res.Length > 0){
				_uiHolder = res[0];
			} else {
				return;
			}
		}

		transform.SetParent(_uiHolder);
	}

	public void Slide(){
		if(_lifeCount > _param._ghostScoreStartFadeFrame){
			_addYFrameCounter += _maxAddYFrameCount;
		}
	}
}
