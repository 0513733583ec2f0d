/*
 * Shows a score number as a TextMesh that floats up and away from the point where it was spawned.
 * Awake fetches the settings, camera and font, and Initialize must run after it: Initialize
 * returns early if any of them is missing. Initialize places the text at a shifted, clamped
 * viewport position and sizes it for its depth. Each _Update call then moves it along a
 * camera-relative arc and fades it near the end of its life. Slide adds extra forward push while
 * the text is still fully visible, and _uiHolder is one cached parent shared by all instances.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(TextMesh))]
public class AirGhostScore : MonoBehaviour {

    private Vector3 _initPos;   //初期化した位置
    private int _lifeCount;     //表示している時間を数えているカウンタ
    private int _delayDrawCountInverse; //描画遅延させるのを逆算したカウンタ

    private Color _color;   //設定されてる色

    private UISettingParam _param;              //設定
    private Camera _camera;                     //メインカメラ
    private TextMesh _textMesh;                 //TextMesh
    private MeshRenderer _meshRenderer;         //MeshRenderer

    /// <summary>
    /// One Slide adds 30 frames of extra push; each update spends ceil(counter / 30) of them, so
    /// one pending slide lasts 30 updates and a larger backlog drains faster.
    /// </summary>
    private static readonly int _maxAddZFrameCount = 30;    //インスタンスが移動する横移動の最大フレーム
    private static readonly float _highestPositionZ = 20;       //頂点に位置する地点
    private static readonly float _moveZCorrectionValue = 2;    //Z方向の移動量を調整
    /// <summary>
    /// Base forward travel is 20/100 = 0.2 units per elapsed update. Slide push adds 20/75 ≈ 0.267
    /// per unit spent from _addZFrameCounter, scaled by _extrusionValue.
    /// </summary>
    private static readonly float _addZOfOneCount = _highestPositionZ / 100;        // 更新一回における移動量[通常]
    private static readonly float _addZOfAddOneCount = _highestPositionZ / 75;      //更新一回における移動量[加算](分子はフレーム数)
    /// <summary>
    /// Running total of Slide push along Z, reset to zero in Initialize so a reused instance starts
    /// clean.
    /// </summary>
    private float _addMoveMoment;               //Z方向に移動した定数
    private int _addZFrameCounter;

    /// <summary>
    /// Peak height of the arc: _adjustYValue = 20²/10 = 40, so Y = (400 − (z−20)²)/40 is 0 at z=0,
    /// 10 at z=20 and 0 again at z=40, before _moveYCorrectionValue scales it.
    /// </summary>
    private static readonly float _expectMoveY = 10.0f;  //Y方向で移動する予定の定数

    //Y方向の移動量を調整するための値
    private static readonly float _adjustYValue = Mathf.Pow(_highestPositionZ, 2) / _expectMoveY;

    private int _maxCount;

    private static readonly float _baseDistance = 40f;
    private static readonly float _baseFieldOfView = 60; 
    /// <summary>
    /// Tangent of half of a 60° field of view, tan(30°), used as the reference for depth scaling.
    /// </summary>
    private static readonly float _baseScaleTangent = Mathf.Tan(_baseFieldOfView / 360.0f * Mathf.PI);

    private static Transform _uiHolder = null;

    private SerialEatScoreData _serialEatScoreData;

    void Awake() {
        _param = SingletonMonoBehaviour<Framework>.Instance.GetUISettingParam();
        _camera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);

        _textMesh = GetComponent<TextMesh>();
        _textMesh.font = Singleton<FontManager>.Instance.GetFont(PCE2.Font.FontList.PACSTER_t_300);
        _textMesh.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", _textMesh.font.material.mainTexture);
    }

    public void Initialize(int score, Vector3 position, Vector3 firstScale, int lastScore, Color color) {
        // Awake fills these fields, so a missing camera or settings object leaves the text hidden
        // and unpositioned.
        if(_param == null || _camera == null || _textMesh == null) return;

        SerialEatUtil serialEatUtil = GameFramework.Instance.GetSerialEatUtil();
        _serialEatScoreData = serialEatUtil.GetCurCameraData()._scoreData;

        // Goes from 0 with every train ghost remaining to 1 with none; for example, 3 of 4
        // remaining gives 0.25 on the position curve.
        float lerpFactor = 1.0f - (serialEatUtil.GetTrainRemainNum() / (float)serialEatUtil.GetTrainGhostMaxNum());

        var slideOffset = Vector2.Lerp(_serialEatScoreData._slidePosition, _serialEatScoreData._endSlidePosition, _serialEatScoreData._positionCurve.Evaluate(lerpFactor));
        // Mirrors the horizontal offset when the X data is reversed.
        slideOffset.x *= serialEatUtil.IsReverseDataX() ? -1 : 1;
        
        Vector3 viewportPosition = _camera.WorldToViewportPoint(position);
        
        // The shifted point stays within 15%–85% of the screen on both axes, and z is left
        // unchanged, so the depth stays the same.
        viewportPosition.x = Mathf.Clamp(viewportPosition.x + slideOffset.x, 0.15f, 0.85f);
        viewportPosition.y = Mathf.Clamp(viewportPosition.y + slideOffset.y, 0.15f, 0.85f);

        _initPos = _camera.ViewportToWorldPoint(viewportPosition);
        _lifeCount = _param._ghostScoreLifeFrame;
        _delayDrawCountInverse = _param._ghostScoreLifeFrame - _param._ghostScoreDelayDrawFrame;
        _textMesh.text = score.ToString();
        _color = color;
        _meshRenderer = GetComponent<MeshRenderer>();
        _meshRenderer.material.SetColor("_Color", _color);

        // Gives tan(fov/2)·depth / (tan 30°·40) · firstScale, so at a 60° field of view and 40
        // units of depth the scale equals firstScale and the on-screen size stays constant at
        // other depths.
        var scale = Mathf.Tan(_camera.fieldOfView / 360.0f * Mathf.PI) * viewportPosition.z / (_baseScaleTangent * _baseDistance) * firstScale;
        scale.x *= _serialEatScoreData._size.x;
        scale.y *= _serialEatScoreData._size.y;
        var rotation = _camera.transform.rotation;

        transform.position = _initPos;
        transform.rotation = rotation;
        transform.localScale = scale;

        _addMoveMoment = 0;
        _addZFrameCounter = 0;
        // Keeps the starting life so that _maxCount − _lifeCount counts the updates already run.
        _maxCount = _lifeCount;

        gameObject.SetActive(true);
    }

    public void _Update() {
        if (!gameObject.activeSelf || GameFramework.Instance ==null ) return;
        
        // From startFade frames before the end, alpha falls by 1/startFade per update; with
        // startFade 10, an alpha of 1 reaches 0 on the last update.
        if (_lifeCount <= _param._ghostScoreStartFadeFrame) {
            _color = new Color(_color.r, _color.g, _color.b, _color.a - 1.0f / _param._ghostScoreStartFadeFrame);
            _meshRenderer.material.SetColor("_Color", _color);
        }

        var rotation = _camera.transform.rotation;
        if(_addZFrameCounter > 0) {
            // This is ceil(counter/30): 30 gives 1, 31 gives 2 and 60 gives 2, so the push eases
            // out to one step per update.
            var add = (_addZFrameCounter - 1) / _maxAddZFrameCount + 1;
            _addMoveMoment += _addZOfAddOneCount * add * _serialEatScoreData._extrusionValue;
            _addZFrameCounter -= add;
        }

        //移動下Z方向の移動値
        var moveZ = _addZOfOneCount * (_maxCount - _lifeCount);
        // The X offset follows this Z linearly, and its sign flips when _isRightOut and the
        // reversed-X flag differ.
        var moveZValue = _addMoveMoment + moveZ;

        //X方向の移動量
        var moveXValue = moveZValue * ((_serialEatScoreData._isRightOut ^ GameFramework.Instance.GetSerialEatUtil().IsReverseDataX()) ? 1 : -1) * _serialEatScoreData._moveXCorrectionValue;
        //Y方向の移動量
        var moveYValue = (-Mathf.Pow(moveZValue - _highestPositionZ, 2) / _adjustYValue + Mathf.Pow(_highestPositionZ, 2) / _adjustYValue) * _serialEatScoreData._moveYCorrectionValue;

        //初期位置とカーブの移動量を加算し実際の移動に使う
        transform.position = _initPos + rotation * new Vector3(moveXValue, moveYValue, (moveZValue * _moveZCorrectionValue ));
        
        if (_camera != null) {
            transform.rotation = rotation;
        }

        // The decrement comes after positioning, so a life of L gives exactly L moves before the
        // text is hidden.
        _lifeCount--;

        // 消す
        if (_lifeCount <= 0) {
            gameObject.SetActive(false);
        }
    }

    public void SetToHolder() {
        if (_uiHolder == null) {
            // Looks up the holder by name once and caches it for every instance; if none exists,
            // the text is not parented and the search runs again on the next call.
            var holders = FindObjectsOfType<Transform>().Where(o => o.name == "UIHolder" ).ToArray();
            if (holders.Length >0) {
                _uiHolder = holders[0];
            } else {
                return;
            }
        }

        transform.SetParent(_uiHolder);
    }

    public void Slide() {
        // Push is accepted only before fading starts, and repeated slides add up in the counter.
        if (_lifeCount > _param._ghostScoreStartFadeFrame) {
            _addZFrameCounter += _maxAddZFrameCount;
        }
    }
}
