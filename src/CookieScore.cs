/*
 * Shows a floating score number in world space. Initialize sets the text, colour, position and
 * facing, then activates the object, and the caller must then invoke _Update once per frame. Over
 * _cookieScoreLifeFrame frames the text fades in over the delay frames and hops up and back down
 * along its camera-relative up axis during the move frames. It fades out over the final
 * _cookieScoreStartFadeFrame frames, then deactivates itself. If Awake failed to obtain the
 * parameters, camera or text mesh, Initialize returns without activating anything.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class CookieScore : MonoBehaviour {
    /// <summary>
    /// This field is shared by every instance. SetToHolder caches the first holder it finds here.
    /// </summary>
    static Transform _uiHolder = null;

    Vector3 _initPos;           //初期の位置
    int _lifeCount;             //生存カウント
    int _delayDrawCountInverse; //表示カウント
    Quaternion _rotToCam;       //カメラの方向を向くようにする角度
    Color _color;               //色

    UISettingParam _param;
    Camera _camera;
    TextMesh _textMesh;
    MeshRenderer _meshRenderer;


    Quaternion GetRotToCam() {
        if (_camera != null) {
            // This turns the text's back axis (-Z) toward the camera. Zeroing the roll on the next
            // line keeps the text upright.
            Quaternion tmp = Quaternion.FromToRotation(new Vector3(0, 0, -1), _camera.transform.position - transform.position);
            tmp = Quaternion.Euler(tmp.eulerAngles.x, tmp.eulerAngles.y, 0);
            return tmp;
        }

        // With no camera, the text keeps the default orientation.
        return Quaternion.identity;
    }


    void Awake() {
        _param = SingletonMonoBehaviour<Framework>.Instance.GetUISettingParam();
        _camera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
        _textMesh = GetComponent<TextMesh>();
        _textMesh.font = Singleton<FontManager>.Instance.GetFont(PCE2.Font.FontList.PACSTER_t);
        _textMesh.fontSize = 32;
    }

    /// <summary>
    /// スコア初期化
    /// </summary>
    /// <param name="score">出すスコア</param>
    /// <param name="position">出す位置</param>
    public void Initialize(int score, Vector3 position, int lastScore, Color color) {
        //NOTE:この例外起きうるのだろうか
        if (_param == null || _camera == null || _textMesh == null) {
            return;
        }

        _initPos = position;
        _lifeCount = _param._cookieScoreLifeFrame;
        _delayDrawCountInverse = _param._cookieScoreLifeFrame - _param._cookieScoreDelayDrawFrame;

        // A score that is a multiple of 100 and differs from lastScore is drawn at size 54. For
        // example, 1000 after 900 is drawn large, while 950, or 1000 repeated, stays at 32.
        _textMesh.text = score.ToString();
        //このフレームで100越していて、違う数値に変わった時にフォントサイズを大きくする
        // 900 ->1000
        _textMesh.fontSize = (score % 100 == 0 && lastScore != score) ? 54 : 32;

        //使用テキストとフォント取得
        if (FontManager.REQUEST_CHARACTERS_LATE) {
            // The glyphs are requested for the chosen text and size by one of two paths, and the
            // FontManager flag picks which.
            TextExtension.RequestCharacters(_textMesh.text, _textMesh.fontSize, _textMesh.font);
        } else {
            _textMesh.font.RequestCharactersInTexture(_textMesh.text, _textMesh.fontSize);
        }

        //色設定
        _color = new Color(color.r, color.g, color.b, 0);
        _meshRenderer = GetComponent<MeshRenderer>();
        // The alpha starts at 0, so nothing is visible until the fade-in in _Update.
        _meshRenderer.material.SetColor("_Color", _color);

        //位置設定
        transform.position = position;

        _rotToCam = GetRotToCam();
        transform.rotation = _rotToCam;

        gameObject.SetActive(true);
    }

    public void _Update() {
        if (!gameObject.activeSelf) {
            return;
        }

        //フェードインアウト切り替え
        int counter = _param._cookieScoreLifeFrame - _lifeCount;
        // counter is the number of frames elapsed since Initialize. With a delay of 10 frames,
        // frame 5 has alpha 0.5.
        if (counter <= _param._cookieScoreDelayDrawFrame) {
            _color = new Color(_color.r, _color.g, _color.b, counter / (float)_param._cookieScoreDelayDrawFrame);
            _meshRenderer.material.SetColor("_Color", _color);
        } else if (_lifeCount <= _param._cookieScoreStartFadeFrame) {
            // The alpha drops by 1 / fade-frames each frame, so a full alpha reaches 0 just as the
            // life count ends.
            _color = new Color(_color.r, _color.g, _color.b, _color.a - (1.0f / _param._cookieScoreStartFadeFrame));
            _meshRenderer.material.SetColor("_Color", _color);
        }


        //回転,カメラの位置が変わったら更新
        bool isChangeRot = false;
        Quaternion c = GetRotToCam();
        if (c != _rotToCam) {
            isChangeRot = true;
            _rotToCam = c;
        }

        //移動
        if (counter <= _param._cookieScoreMoveFrame) {
            Vector3 angleNormal = _rotToCam * new Vector3(0, 1, 0);
            // Sin(pi * counter / move) goes 0, 1, 0. The text therefore peaks at the jump height
            // halfway through the move frames and lands back on its start point.
            Vector3 nextPos = _initPos + angleNormal * Mathf.Sin(Mathf.PI * counter / _param._cookieScoreMoveFrame) * _param._cookieScoreJumpHeight;
            transform.position = nextPos;
        }


        // The rotation is only reassigned when the camera-facing angle has changed.
        if (isChangeRot) {
            transform.rotation = _rotToCam;
        }

        _lifeCount--;
        // _Update stops processing once the object is inactive.
        if (_lifeCount <= 0) {
            gameObject.SetActive(false);
        }
    }

    //********** 以下外部呼び出し系 *************
    /// <summary>
    /// data/Ui/uiHolderにスコア格納　末尾に配置
    /// </summary>
    public void SetToHolder() {
        if (_uiHolder == null) {
            // This searches every Transform by name and takes the first match. If none is found,
            // the parent is left unchanged and a later call searches again.
            Transform[] uiHolders = FindObjectsOfType<Transform>().Where(o => o.name == "UIHolder").ToArray();
            if (uiHolders.Length > 0) {
                _uiHolder = uiHolders[0];
            } else {
                return;
            }
        }

        transform.SetParent(_uiHolder);
    }
}
