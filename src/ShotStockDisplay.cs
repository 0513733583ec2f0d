/*
 * Shows the player's shot stock as up to five bomb icons, or as one icon plus an "X<count>" label
 * when the count is zero or above five, capped at 99. Update runs every frame. It picks the count,
 * which is the live stock or, after NotifyResultIn, a frozen result count. It dims icons and text
 * in flash patterns after UseBomb or while the stock is empty. It also lifts the whole block on a
 * bass cue and lets it sink back 1 px per frame. Materials are cloned in the constructor and
 * destroyed in OnDestroy, and during results PopShotStock counts the frozen value down and places
 * an icon copy at the matching screen spot.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PCE2.Font;

/// <summary>
/// ショットストック表示
/// </summary>
public class ShotStockDisplay : IngameGUIDisplay
{
    /// <summary>
    /// Zero until NotifyResultIn, then counts down by one on each PopShotStock call.
    /// </summary>
    public int ResultShotStockNum { get { return _resultShotStockCount; } }

    private Image[] _imageBombs = null;
    private Text _text = null;

    /// <summary>
    /// Frames left of the flash started by UseBomb; while above zero it takes priority over the
    /// empty-stock blink.
    /// </summary>
    private int _flashCnt = 0;
    /// <summary>
    /// Cycles from 60 down to 0 while the stock is empty and is reset to 0 once stock returns.
    /// </summary>
    private int _emptyFlashCnt = 0;

    /// <summary>バスに合わせて上下に動かしたいためRectTransformを取得しておく</summary>
    private RectTransform _selfRectTransform = null;
    /// <summary>UIの最初の座標を保持しておく</summary>
    private Vector2 _basePosition = Vector2.zero;
    /// <summary>上下に移動する処理で使用する</summary>
    private int _bassResponseCounter = 0;
    /// <summary>
    /// バスに合わせて動く時の最大値。追い時はフレームあたり 1px 動くので、
    /// 例えば10px 動かしたい場合は値を 10 に設定すれば良い。
    /// </summary>
    private static readonly int _maxBassResponseCount = 10;

    private Image _sourcePrefab = null;
    private int _resultShotStockCount = 0;
    private bool _isResultIn = false;

    /// <summary>
    /// Last count written into the text, so the string is rebuilt only when the count changes; -1
    /// makes the first Update always write it.
    /// </summary>
    private int _beforeNum = -1;

    /// <summary>マップごとの文字の基本色</summary>
    private Color _baseTextColor = Color.white;

    //シーンに配置してあるオブジェクトの初期化を行う
    public ShotStockDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll) : base(mono, canvas, controll)
    {
        // The text, the five Bomb children and the bass-driven offset are all reached through this
        // transform.
        _selfRectTransform = FindComponentInObject<RectTransform>("ShotStockDisplay");
        _text = _selfRectTransform.GetComponentInChildren<Text>(true);

        _text.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_60);

        // The material is cloned so colour and effect changes stay on this text; OnDestroy
        // destroys the clone.
        _text.material = UnityEngine.Object.Instantiate(_text.material);
        _text.gameObject.SetActive(false);

        //ショットストック数の分だけインスタンスを作って置く
        _imageBombs = new Image[5];

        for (int imageIndex = 0; imageIndex < _imageBombs.Length; imageIndex++)
        {
            // Children must be named Bomb1 to Bomb5, so index 0 is Bomb1.
            _imageBombs[imageIndex] = _selfRectTransform.FindChild(("Bomb" + (imageIndex + 1).ToString())).GetComponent<Image>();
            _imageBombs[imageIndex].material = UnityEngine.Object.Instantiate(_imageBombs[imageIndex].material);
            _imageBombs[imageIndex].gameObject.SetActive(false);
        }

        _flashCnt = 0;
        _emptyFlashCnt = 0;

        // Captured once; Update adds the bass offset to this value instead of accumulating
        // movement.
        _basePosition = _selfRectTransform.anchoredPosition;
        _bassResponseCounter = 0;

        _resultShotStockCount = 0;
        _isResultIn = false;

        _beforeNum = -1;
    }

    //更新処理
    public override void Update()
	{
        SetIsDraw(IsLoadedCharaAssets && IsLoadedMapAssets && IsLoadedPrefab);

        // After NotifyResultIn the live stock is ignored, so the shown count changes only through
        // PopShotStock.
        int count = (_isResultIn) ? _resultShotStockCount : Mathf.Min(_controll.ShotStock, 99);

        bool isColorChange = false;

        if(_flashCnt > 0)
        {
            _flashCnt--;

            //１５フレームに１回暗く変化させる
            if (_flashCnt > 0)
            {
                // During the 120 frames after UseBomb, each block of 15 frames has 8 dim frames
                // and 7 normal ones, e.g. 112 % 15 = 7 is dim and 119 % 15 = 14 is normal; the
                // frame where the counter reaches 0 is not dimmed.
                isColorChange = (_flashCnt % 15) < 8;
            }
        }
        else
        {
            if (count <= 0)
            {
                //残りが無い時は、たまに暗くて目立たない状態にする
                if (_emptyFlashCnt <= 0)
                {
                    _emptyFlashCnt = 60;    //分かりやすく暗転（30） →通常（60）
                }

                _emptyFlashCnt--;

                // 59 to 30 divided by 30 gives 1 (odd, dim) and 29 to 0 gives 0 (normal), so the
                // empty display alternates 30 dim frames with 30 normal ones.
                isColorChange = !((_emptyFlashCnt / 30) % 2 == 0);

            }
            else
            {
                _emptyFlashCnt = 0;
            }
        }

        Color tmpFontColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // The grey multiplies the icon colour and the map text colour, so dimming keeps the hue.
        if (isColorChange) tmpFontColor = new Color(0.6f, 0.6f, 0.6f, 1.0f);

        //5より多い時と0の時は画像による描画ではなく、数字の表示に切り替わる
        if (count > 5 || count == 0)
        {
            //初めて status と今のが異なる時のみ更新する
            if(_beforeNum != count)
            {
                _text.text = "X" + count;
                _beforeNum = count;
            }

            _text.gameObject.SetActive(true);
            // Multiplied by the map's base colour so the flash dims that colour instead of
            // replacing it with white.
            _text.color = _baseTextColor * tmpFontColor;

            for (int tmpLoopCount = 0; tmpLoopCount < _imageBombs.Length; tmpLoopCount++)
            {
                // In number mode only Bomb1 stays visible as the symbol beside the label.
                bool isEnable = (tmpLoopCount == 0);

                _imageBombs[tmpLoopCount].gameObject.SetActive(isEnable);

                if(isEnable)
                {
                    _imageBombs[tmpLoopCount].color = tmpFontColor;
                }
            }
        }
        else
        {
            //初めて status と今のが異なる時のみ更新する
            if (_beforeNum != count)
            {
                _text.text = string.Empty;
                _beforeNum = count;
            }

            _text.gameObject.SetActive(false);
            for (int tmpLoopCount = 0; tmpLoopCount < _imageBombs.Length; tmpLoopCount++)
            {
                // For example, a count of 3 shows Bomb1 to Bomb3 and hides Bomb4 and Bomb5.
                bool isEnable = count > tmpLoopCount;

                _imageBombs[tmpLoopCount].gameObject.SetActive(count > tmpLoopCount);

                if (isEnable)
                {
                    _imageBombs[tmpLoopCount].color = tmpFontColor;
                }
            }
        }

        //バスに合わせて上下に動かす
        if(SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass())
        {
            // Each frame with a bass cue resets the lift to 10, so repeated cues hold it up;
            // without a cue it falls by 1 per frame.
            _bassResponseCounter = _maxBassResponseCount;
        }
        else
        {
            if(_bassResponseCounter > 0)
            {
                _bassResponseCounter--;
            }
        }

        // The counter is used directly as an anchored-space offset, e.g. 10 means 10 units above
        // the base position.
        _selfRectTransform.anchoredPosition = _basePosition + Vector2.up * _bassResponseCounter;
    }

    //UI　全体のフェード調整
    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        foreach (Image tmpImageBombs in _imageBombs)
        {
            SetAlpha<Image>(tmpImageBombs, alpha, toEnable);
        }

        SetAlpha<Text>(_text, alpha, toEnable);
    }

    public override void OnDestroy()
    {
        //マテリアルの解放
        foreach (Image tmpImage in _imageBombs)
        {
            UnityEngine.Object.Destroy(tmpImage.material);
        }

        UnityEngine.Object.Destroy(_text.material);
    }

    /// <summary>
    /// Toggles only the Image and Text components, leaving the GameObject active states set in
    /// Update; an item shows only when both allow it.
    /// </summary>
    protected override void SetIsDraw(bool isDraw)
    {
        foreach (Image img in _imageBombs) img.enabled = isDraw;
        _text.enabled = isDraw;
    }

    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {
        foreach (Image tmpImage in _imageBombs)
        {
            tmpImage.sprite = def.BombIcon;
        }
    }

    /// <summary>
    /// Effects from the previous map are removed first so the new list does not stack on top of
    /// them.
    /// </summary>
    protected override void SetMapAssetsInternal(MapDependentSettingParam def)
    {
        // エフェクトの解除
        // マテリアルがFancy-Textならマテリアルを参照にもどす
        TextEffectParams.ResetEffect(_text);

        // 文字色を変える
        _text.color = def.ShotStockAndEatCounterType.BaseColor;
        // Kept so Update's dimming multiplies against the map colour rather than white.
        _baseTextColor = _text.color;

        // エフェクトの付与
        foreach (int index in def.ShotStockAndEatCounterType.TextEffectIndices)
        {
            def.TextEffects[index].SettingEffect(_text);
        }
    }

    protected override void SetPrefabInternal(InGameUIPrefabsSettingParam def)
    {
        _sourcePrefab = def.ImagePrefab;
    }

    //ショットを使用した場合のフラッシュ処理
    public void UseBomb()
    {
        // Starts the 120-frame flash pattern computed in Update.
        _flashCnt = 120;
    }

    /// <summary>リザルトの演出が始まるタイミングで1回だけ呼ばれる</summary>
    public void NotifyResultIn()
    {
        // Capped at 99 to match the live display.
        _resultShotStockCount = Mathf.Min(_controll.ShotStock, 99);
        _isResultIn = true;
    }

    /// <summary>ショットストックを1つ減らし1つ増やす</summary>
    /// <param name="instance">instance == null : 作る  instance != null : 渡して使う</param>
    /// <returns>instance == null : 消費したショットストックの画像インスタンスを返す  instance != null : 使ったインスタンスを返す</returns>
    public Image PopShotStock(Image instance)
    {
        // While more than five remain, the number-mode icon Bomb1 is the source; otherwise it is
        // the last visible icon, e.g. count 3 uses Bomb3. Call only while the count is at least 1,
        // since 0 gives index -1.
        Image sourceImage = _resultShotStockCount > 5 ? _imageBombs[0] : _imageBombs[_resultShotStockCount - 1];

        _resultShotStockCount -= 1;

        Image resultImage = null;
        if(instance == null)
        {
            // A null argument makes a new copy; a passed instance is reused and only repositioned.
            resultImage = Image.Instantiate(sourceImage);
        }
        else
        {
            resultImage = instance;
        }

        // Shifts the icon's offset half the display's width left and half its height up, then adds
        // the display's own position. For example, display at (100,50) with size (200,80) and icon
        // at (30,-20) gives (30,70) for the copy, whose anchors are set to the parent's centre
        // below.
        Vector3 position = _selfRectTransform.anchoredPosition3D + (sourceImage.rectTransform.anchoredPosition3D - new Vector3(_selfRectTransform.sizeDelta.x, -_selfRectTransform.sizeDelta.y, 0f) / 2);
        // Reparented to the display's parent, so later bass lifts and draw toggles of the display
        // no longer move or hide it.
        resultImage.rectTransform.SetParent(_selfRectTransform.parent);
        resultImage.rectTransform.anchorMin = Vector2.one / 2;
        resultImage.rectTransform.anchorMax = Vector2.one / 2;
        resultImage.rectTransform.pivot = Vector2.one / 2;
        resultImage.rectTransform.anchoredPosition3D = position;
        resultImage.rectTransform.localScale = sourceImage.rectTransform.localScale;
        resultImage.rectTransform.sizeDelta = sourceImage.rectTransform.sizeDelta;

        // The sprite is copied so a reused instance shows the current character's icon.
        resultImage.sprite = sourceImage.sprite;

        return resultImage;
    }
}
