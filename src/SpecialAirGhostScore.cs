/*
 * Draws a floating score number with a TextMesh in world space in front of the chara camera.
 * Initialize places it near a world position, shifted by a slide offset picked from the current
 * serial-eat data by how many train ghosts remain. It clamps that spot into the central viewport,
 * scales the text to camera distance and field of view, and activates the object. _Update, called
 * from elsewhere each frame, moves it along an arc in the camera's axes: distance grows with age
 * plus extra pushes queued by Slide, sideways movement follows that distance, and height traces a
 * parabola. It fades over its last frames and deactivates when its life runs out.
 */
using UnityEngine;
using System.Linq;
using System;
using PCE2.Font;

/// <summary>
/// 透過するショットをとって得たもののみ出るスコア
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class SpecialAirGhostScore : MonoBehaviour {

    /// <summary>調査している起動直後の座標</summary>
    private Vector3 _initPos = Vector3.zero;
    /// <summary>表示してから消えるまでのフレーム数</summary>
    private int _lifeCount = 0;
    /// <summary>描画を始めるフレームの逆数</summary>
    private int _delayDrawCountInverse = 0;
    /// <summary>色</summary>
    private Color _color = new Color();

    private UISettingParam _param;
    /// <summary>カメラ</summary>
    private Camera _camera = null;
    /// <summary>スコアを表示する用のメッシュ</summary>
    private TextMesh _textMesh = null;
    /// <summary>メッシュの色用</summary>
    private MeshRenderer _meshRenderer = null;

    /// <summary>上へ動く値の追加量保存用</summary>
    private float _addMoveMoment = 0;
    /// <summary>連続で取るとアニメーションが１つになってしまうバグを対応するために使用</summary>
    private int _addZFrameCounter = 0;

    /// <summary>フレーム数リセット防止とみなす閾値</summary>
    private int _maxCount = 0;

    /// <summary>追加の移動量が遅くなり始める時間</summary>
    private static readonly int _maxAddZFrameCount = 30;
    /// <summary>Y軸に上がる最高位置</summary>
    private static readonly float _highestPositionZ = 20f;
    /// <summary>Z軸の移動量を補正するため。</summary>
    private static readonly float _moveZCorrectionValue = 2f;
    /// <summary>Z軸の移動を上昇（上記の数字に従って）する減算値</summary>
    private static readonly float _addZOfOneCount = _highestPositionZ / 100f;
    /// <summary>Z軸の移動を始めて遅くする減算値（Z軸上昇がmaxの値に達した時に、１回のフレームで上昇する値）</summary>
    private static readonly float _addZOfAddOneCount = _highestPositionZ / 75f;
    /// <summary>yの移動量として期待する最大値</summary>
    private static readonly float _expectMoveY = 10f;
    /// <summary>Y軸の計算で使うために予め計算しておく定数</summary>
    private static readonly float _adjustYValue = Mathf.Pow(_highestPositionZ, 2) / _expectMoveY;
    /// <summary>
    /// Reference setup for scaling: at distance 40 with a 60 degree field of view the text keeps
    /// firstScale unchanged.
    /// </summary>
    private static readonly float _baseDistance = 40;
    private static readonly float _baseFieldOfView = 60;
    private static readonly float _baseScaleTangent = Mathf.Tan(_baseFieldOfView / 360 * Mathf.PI);

    /// <summary>ゴーストのスコアーはUIホルダーの子にしないとTouchに邪魔される時があるため、その対策</summary>
    private static Transform _uiHolder = null;

    private void Awake()
    {
        _param = SingletonMonoBehaviour<Framework>.Instance.GetUISettingParam();
        _camera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);

        _textMesh = GetComponent<TextMesh>();
        _textMesh.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_300);
        // The font's glyph atlas is put on the renderer's material so the TextMesh draws this
        // font.
        _textMesh.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", _textMesh.font.material.mainTexture);
    }

    public void Initialize(int score, Vector3 position, Vector3 firstScale, int lastScore, Color color)
    {
        // If Awake found no settings, camera or mesh, the object stays as it was and is not
        // activated.
        if(_param == null || _camera == null || _textMesh == null)
        {
            return;
        }

        //点数・高さ・色・削った後の高さで追い時するため、初期位置を保存する
        var serialEatUtil = GameFramework.Instance.GetSerialEatUtil();
        _serialEatScoreData = serialEatUtil.GetCurWorkingData()._scoreData;

        // Goes from 0 with the train full to 1 when none remain, e.g. 3 of 12 remaining gives
        // 0.75, which picks the point on the position curve.
        float heightRatio = 1f - (float)serialEatUtil.GetTrainRemainNum() / serialEatUtil.GetTrainGhostMaxNum();

        var randCoordinate = Vector2.Lerp(
            _serialEatScoreData._slidePosition,
            _serialEatScoreData._endSlidePosition,
            _serialEatScoreData._positionCurve.Evaluate(heightRatio)
        );

        // The horizontal slide is mirrored when the data is reversed in X.
        randCoordinate.x *= (serialEatUtil.IsReverseDataX()) ? -1f : 1f;

        var vWorldPos = _camera.WorldToViewportPoint(position);

        // 切れないように少し内側に強制補正
        vWorldPos.x = Mathf.Clamp(vWorldPos.x + randCoordinate.x, 0.15f, 0.85f);
        vWorldPos.y = Mathf.Clamp(vWorldPos.y + randCoordinate.y, 0.15f, 0.85f);

        _initPos = _camera.ViewportToWorldPoint(vWorldPos);

        _lifeCount = _param._ghostScoreLifeFrame;
        _delayDrawCountInverse = _param._ghostScoreLifeFrame - _param._ghostScoreDelayDrawFrame;

        _textMesh.text = score.ToString();

        _color = color;
        _meshRenderer = GetComponent<MeshRenderer>();
        _meshRenderer.material.SetColor("_Color", _color);

        // Scales by tan(fov/2) times depth over tan(30°) times 40, so apparent size stays
        // constant; at a 60 degree field of view and depth 80 the scale doubles.
        var newScale = (Mathf.Tan(_camera.fieldOfView / 360f * Mathf.PI) * vWorldPos.z) / (_baseScaleTangent * _baseDistance) * firstScale;
        newScale.x *= _serialEatScoreData._size.x;
        newScale.y *= _serialEatScoreData._size.y;
        Quaternion cameraRotation = _camera.transform.rotation;

        transform.position = _initPos;
        transform.rotation = cameraRotation;
        transform.localScale = newScale;

        _addMoveMoment = 0f;
        _addZFrameCounter = 0;
        _maxCount = _lifeCount;

        gameObject.SetActive(true);
    }

    private SerialEatScoreData _serialEatScoreData;

    public void _Update ()
    {
        // 呼ばれるときはこの条件のみ
        //  ゲーム中
        if (!gameObject.activeSelf || GameFramework.Instance == null)
        {
            return;
        }

        // フェード加減
        if (_lifeCount <= _param._ghostScoreStartFadeFrame)
        {
            // Alpha drops by 1/F each frame once life is at or below F, so a colour starting at
            // alpha 1 reaches 0 on the last frame.
            _color = new Color(_color.r, _color.g, _color.b, _color.a - (1.0f / _param._ghostScoreStartFadeFrame));
            _meshRenderer.material.SetColor("_Color", _color);
        }

        Quaternion cameraRotation = _camera.transform.rotation;

        // 追加移動減算
        if (_addZFrameCounter > 0)
        {
            // Pending frames are consumed at ceil(counter/30) per frame, e.g. 60 pending consumes
            // 2 per frame until 30 or fewer remain. Every pending frame adds 20/75 times the
            // extrusion value in total, so one Slide adds 8 times that value.
            int temCountNum = (_addZFrameCounter - 1) / _maxAddZFrameCount + 1;
            _addMoveMoment += (_addZOfAddOneCount * temCountNum) * _serialEatScoreData._extrusionValue;
            _addZFrameCounter -= temCountNum;
        }

        // 移動距離
        float moveZ = _addMoveMoment + (_addZOfOneCount * (_maxCount - _lifeCount));

        // X
        float moveX = moveZ * ((_serialEatScoreData._isRightOut ^ GameFramework.Instance.GetSerialEatUtil().IsReverseDataX()) ? 1 : -1) * _serialEatScoreData._moveXCorrectionValue;

        // Y
        float moveY = ((-Mathf.Pow(moveZ - _highestPositionZ, 2)) / _adjustYValue + Mathf.Pow(_highestPositionZ, 2) / _adjustYValue) * _serialEatScoreData._moveYCorrectionValue;

        // The offset is rotated into the camera's axes, with the distance doubled on z.
        transform.position = _initPos + (cameraRotation * (new Vector3(moveX, moveY, moveZ * _moveZCorrectionValue)));

        if (_camera != null)
        {
            transform.rotation = cameraRotation;
        }

        _lifeCount--;

        if(_lifeCount <= 0)
        {
            // Deactivated, not destroyed; _Update does nothing while inactive and Initialize
            // activates it again.
            gameObject.SetActive(false);
        }
    }

    /// <summary>初回起動時は担当UIホルダーを探して入れる</summary>
    public void SetToHolder()
    {
        if (_uiHolder == null)
        {
            // Scans every transform in the scene for the name "UIHolder"; the first match is
            // cached in a static shared by all instances, and if there is none the parent stays
            // unchanged and the next call searches again.
            var uiHolders = UnityEngine.Object.FindObjectsOfType<Transform>().Where(o => o.name == "UIHolder").ToArray();
            if (uiHolders.Length > 0)
            {
                _uiHolder = uiHolders[0];
            }
            else
            {
                return;
            }
        }

        transform.SetParent(_uiHolder);
	}

    /// <summary>
    /// 連続で同じようにとったとき、スライドを始める閾値以下の時に消えて複数出るように見えるので追加スライドを行うメソッド。
    /// 過剰のスライドは行えないように、最大値に到達すれば呼んでも影響が無いようにする
    /// </summary>
    public void Slide()
    {
        // Pushes are queued only before fading starts, so calls during the fade have no effect.
        if (_lifeCount > _param._ghostScoreStartFadeFrame)
        {
            _addZFrameCounter += _maxAddZFrameCount;
        }
    }
}
