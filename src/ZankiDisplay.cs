/*
 * Draws the remaining-count icons of the in-game HUD in a grid layout, keeping one Image child per
 * unit of _controll.Zanki, capped at 20. Update lifts the group for a few frames whenever the
 * sound manager reports a bass hit. Unless results are showing, Update then syncs icon visibility
 * and the child count. Children are cloned from the prefab given to SetPrefabInternal, each with
 * its own material copy. Their sprite comes from SetCharaAssetsInternal, whichever of the two
 * calls arrives first. ChangeSpacing resizes the cells, width and padding as the count grows, and
 * during results PopZanki and GetLastPacViewport take icons off the end one at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZankiDisplay : IngameGUIDisplay
{
    /// <summary>
    /// The most icons kept as children; larger counts are clamped in SettingDrawState.
    /// </summary>
    private const int _drawZanki = 20;
    /// <summary>
    /// The widest the group may grow, as a multiple of its starting width.
    /// </summary>
    private const float _ratioWithBase = 1.75f;
    /// <summary>
    /// Frames the lift lasts after the last bass signal; the counter is also the lift in units,
    /// dropping from 10 to 0 by one per frame.
    /// </summary>
    private static readonly int _maxBassResponseCount = 10;
    /// <summary>
    /// The z value that GetLastPacViewport returns alongside the normalized position.
    /// </summary>
    private static readonly float _pacAppearZ = 100.0f;
    private RectTransform _canvasRectTransform;
    private Sprite _imageZanki;
    private Image _sourcePrefab;
    private GridLayoutGroup _guiGridLayoutGroup;
    private Vector2 _baseCellSize;
    private RectTransform _selfRectTransform;
    private Vector2 _basePosition;
    private float _baseWidth;
    /// <summary>
    /// The count up to which icons keep base size and are spread by spacing; lowered in the
    /// constructor to constraintCount if that is smaller.
    /// </summary>
    private int _rightPaddingMax = 5;
    private Vector3 _prefabScale;

    /// <summary>
    /// The last count ChangeSpacing laid out for; -1 makes the first call always lay out.
    /// </summary>
    private int _beforeLoopZanki;
    private int _bassResponseCounter;

    /// <summary>
    /// Icons still to be taken off during results; set from Zanki by NotifyResultIn and lowered by
    /// one per PopZanki or GetLastPacViewport.
    /// </summary>
    private int _resultZankiCount;

    private bool _isResultIn;

    public ZankiDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll)
        : base(mono, canvas, controll)
    {
        _canvasRectTransform = _canvas.GetComponent<RectTransform>();
        _guiGridLayoutGroup = FindComponentInObject<GridLayoutGroup>("ZankiDisplay");

        _baseCellSize = _guiGridLayoutGroup.cellSize;
        _selfRectTransform = _guiGridLayoutGroup.GetComponent<RectTransform>();

        _baseWidth = _selfRectTransform.sizeDelta.x;

        // Takes the smaller of constraintCount and 5, so a grid with 4 columns uses 4.
        _rightPaddingMax = _guiGridLayoutGroup.constraintCount < _rightPaddingMax ? _guiGridLayoutGroup.constraintCount : _rightPaddingMax;

        _basePosition = _selfRectTransform.anchoredPosition;

        _bassResponseCounter = 0;
        _beforeLoopZanki = -1;

        _resultZankiCount = 0;

        _isResultIn = false;
    }

    public int ResultZankiNum
    {
        get
        {
            return _resultZankiCount;
        }
    }

    public override void OnDestroy()
    {
        ClearZanki();
    }

    public override void Update()
    {
        if (SoundManager.Instance.IsShouldResponseBass())
        {
            // A bass signal resets the counter to 10; each later frame without one lowers it by 1,
            // and the group sits that many units above its base position.
            _bassResponseCounter = _maxBassResponseCount;
        }
        else
        {
            if (_bassResponseCounter > 0)
            {
                _bassResponseCounter--;
            }
        }

        _selfRectTransform.anchoredPosition = _basePosition + (Vector2.up * _bassResponseCounter);

        // リザルト中は描画だけサボる
        if (_isResultIn)
        {
            // The lift keeps running during results; only icon syncing stops.
            return;
        }

        SetIsDraw(IsLoadedCharaAssets);

        SettingDrawState();
    }


    private void SettingDrawState()
    {
        int nowZanki = _controll.Zanki;

        // 制限
        if (nowZanki > _drawZanki) nowZanki = _drawZanki;
        // Clamps to 0 to 20, so 35 lives draws 20 icons.
        if (nowZanki < 0) nowZanki = 0;


        // セットアセットしてないならどうでもいい
        if (IsLoadedPrefab)
        {
            // Compares child count with the target: 3 children and 5 lives adds 2, while 6
            // children and 5 lives removes 1.
            int differenceZankiNum = _selfRectTransform.childCount - nowZanki;
            // 足りない時は追加
            if (differenceZankiNum < 0)
            {
                AddZanki(-differenceZankiNum);
            }
            // 多い時は削除
            else if (differenceZankiNum > 0)
            {
                DelZanki(differenceZankiNum);
            }
        }

        // Runs even without the prefab loaded, but a repeated count returns at once.
        ChangeSpacing(nowZanki);
    }

    private void AddZanki(int addZankiNum)
    {
        for (int i = 0; i < addZankiNum; i++)
        {
            Image newZanki = GameObject.Instantiate(_sourcePrefab);
            // Each icon gets its own material copy, which DelZanki and GetLastPacViewport destroy
            // again.
            newZanki.material = GameObject.Instantiate(newZanki.material);
            newZanki.rectTransform.SetParent(_selfRectTransform);

            // なぜかPrefabに親にReduceFillRateつけても１になってしまうので、
            // 代入で設定する
            newZanki.rectTransform.anchoredPosition3D = new Vector3(newZanki.transform.localPosition.x, newZanki.transform.localPosition.y, 0);
            newZanki.rectTransform.localScale = _prefabScale;

            // 生成したとき、すでにアセットがある場合セットする
            if (IsLoadedCharaAssets)
            {
                newZanki.sprite = _imageZanki;
            }
        }

        ChangeSpacing(_selfRectTransform.childCount);
    }

    private void DelZanki(int delZankiNum)
    {
        for (int i = 0; i < delZankiNum; i++)
        {
            // Takes children from the end by index, because Destroy is deferred and childCount
            // does not drop inside this loop.
            GameObject delZanki = _selfRectTransform.GetChild(_selfRectTransform.childCount - 1 - i).gameObject;
            delZanki.SetActive(false);
            GameObject.Destroy(delZanki.GetComponent<Image>().material);
            GameObject.Destroy(delZanki);
        }

        // Passes the count expected after the deferred destroys, since childCount still includes
        // the removed children.
        ChangeSpacing(_selfRectTransform.childCount - delZankiNum);
    }

    private void ClearZanki()
    {
        DelZanki(_selfRectTransform.childCount);
        ChangeSpacing(0);
    }

    private void ChangeSpacing(int nowZankiNum)
    {
        // Skips all layout work when the count is unchanged since the last call.
        if (nowZankiNum == _beforeLoopZanki) return;
        _beforeLoopZanki = nowZankiNum;

        // Zero or one icon: base width and cell size, no spacing, and top padding that centers one
        // cell vertically.
        if (nowZankiNum <= 1)
        {
            _selfRectTransform.sizeDelta = new Vector2(_baseWidth, _selfRectTransform.sizeDelta.y);
            _guiGridLayoutGroup.cellSize = _baseCellSize;
            _guiGridLayoutGroup.spacing = new Vector2(0, 0);
            _guiGridLayoutGroup.padding.top = (int)((_selfRectTransform.sizeDelta.y - _baseCellSize.y) * 0.5f);
            return;
        }

        int constraint = _guiGridLayoutGroup.constraintCount;

        // ベースパディングの値を超えているかどうかで変えないといけない
        if (constraint > _rightPaddingMax && nowZankiNum > _rightPaddingMax)
        {
            // 根本的な描画数の条件を越えたらもうほかの値も増やさない
            if (nowZankiNum > constraint)
            {
                // Beyond one full row, the width stays at 1.75 times the base.
                _selfRectTransform.sizeDelta = new Vector2(_baseWidth * _ratioWithBase, _selfRectTransform.sizeDelta.y);
            }
            else
            {
                // Between _rightPaddingMax and constraint the width grows linearly from 1 to 1.75
                // times base; with constraint 10, _rightPaddingMax 5 and 7 icons that is 0.75 / 5
                // × 2 + 1 = 1.3 times.
                _selfRectTransform.sizeDelta = new Vector2(_baseWidth * ((_ratioWithBase - 1.0f) / (constraint - _rightPaddingMax) * (nowZankiNum - _rightPaddingMax) + 1), _selfRectTransform.sizeDelta.y);
            }


            // Cells are square and fill the width: width divided by icons per row, capped at
            // constraint.
            _guiGridLayoutGroup.cellSize = new Vector2(_selfRectTransform.sizeDelta.x / Mathf.Clamp(nowZankiNum, 0, constraint), _selfRectTransform.sizeDelta.x / Mathf.Clamp(nowZankiNum, 0, constraint));
            _guiGridLayoutGroup.spacing = new Vector2(0, _guiGridLayoutGroup.spacing.y);
            // Top padding centers all rows: half the spare height minus half the height of the
            // extra rows; 12 icons with constraint 10 give (12 - 1) / 10 = 1 extra row.
            _guiGridLayoutGroup.padding.top = (int)((_selfRectTransform.sizeDelta.y - _guiGridLayoutGroup.cellSize.y) * 0.5f - ((((nowZankiNum - 1) / constraint) * _guiGridLayoutGroup.cellSize.y) * 0.5f));
        }
        else
        {
            _selfRectTransform.sizeDelta = new Vector2(_baseWidth, _selfRectTransform.sizeDelta.y);
            _guiGridLayoutGroup.cellSize = _baseCellSize;
            // Base-size cells are spaced so _rightPaddingMax of them span the base width; width
            // 300, cell 50 and 5 icons give (300 - 250) / 4 = 12.5.
            _guiGridLayoutGroup.spacing = new Vector2((_selfRectTransform.sizeDelta.x - (_guiGridLayoutGroup.cellSize.x * (_rightPaddingMax))) / (_rightPaddingMax - 1), 0);
            _guiGridLayoutGroup.padding.top = (int)((_selfRectTransform.sizeDelta.y - _baseCellSize.y) * 0.5f);
        }
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        int childCount = _selfRectTransform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Applies the alpha to every icon currently a child, including ones waiting for a
            // deferred destroy.
            SetAlpha(_selfRectTransform.GetChild(i).GetComponent<Image>(), alpha, toEnable);
        }
    }

    protected override void SetIsDraw(bool isDraw)
    {
        int childCount = _selfRectTransform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Update passes whether character assets are loaded, so icons stay hidden until their
            // sprite exists.
            _selfRectTransform.GetChild(i).GetComponent<Image>().enabled = isDraw;
        }
    }

    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {

        // The sprite is stored for later icons; existing icons get it only once the prefab is
        // loaded.
        _imageZanki = def.PacIcon;

        if (IsLoadedPrefab)
        {
            int childCount = _selfRectTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                _selfRectTransform.GetChild(i).GetComponent<Image>().sprite = _imageZanki;
            }
        }
    }

    protected override void SetPrefabInternal(InGameUIPrefabsSettingParam def)
    {
        _sourcePrefab = def.ImagePrefab;
        // The prefab's scale is reapplied to each new icon after reparenting in AddZanki.
        _prefabScale = _sourcePrefab.rectTransform.localScale;

        if (IsLoadedCharaAssets)
        {
            // Icons made before this call get the sprite if character assets arrived first.
            int childCount = _selfRectTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                _selfRectTransform.GetChild(i).GetComponent<Image>().sprite = _imageZanki;
            }
        }
    }

    public void NotifyResultIn()
    {
        // Freezes the count at the start of results; icon syncing then stops until
        // NotifyEndBossResult.
        _resultZankiCount = _controll.Zanki;
        _isResultIn = true;
    }

    public void NotifyEndBossResult()
    {
        _isResultIn = false;
    }

    public Image PopZanki(Image instance)
    {
        //リザルトの時に飛んでいくPAC生成
        Image[] zankis = _selfRectTransform.GetComponentsInChildren<Image>();

        _resultZankiCount--;

        // The last icon is the source; a null instance clones it, otherwise the given Image is
        // reused and restyled.
        Image anchor = zankis[zankis.Length - 1];
        Image moveZanki = null;
        if (instance == null)
        {
            moveZanki = GameObject.Instantiate(anchor);
        }
        else
        {
            moveZanki = instance;
        }

        // Position in the parent: group position plus the icon's grid position, offset by half the
        // group's width left and half its height up.
        Vector3 appearPos = _selfRectTransform.anchoredPosition3D + (anchor.rectTransform.anchoredPosition3D - (new Vector3(_selfRectTransform.sizeDelta.x, -_selfRectTransform.sizeDelta.y, 0.0f)) * 0.5f);

        moveZanki.rectTransform.SetParent(_selfRectTransform.parent);
        moveZanki.rectTransform.anchorMin = Vector2.one * 0.5f;
        moveZanki.rectTransform.anchorMax = Vector2.one * 0.5f;
        // ピボットも半分にしといて発生した後に自由に回転させられるように
        moveZanki.rectTransform.pivot = Vector2.one * 0.5f;
        moveZanki.rectTransform.anchoredPosition3D = appearPos;
        moveZanki.rectTransform.localScale = anchor.rectTransform.localScale;
        moveZanki.rectTransform.sizeDelta = anchor.rectTransform.sizeDelta;
        moveZanki.sprite = anchor.sprite;

        // はみ出してるオブジェクトはリザルト開始時に消しといて妙な演出回避
        if (_resultZankiCount < _drawZanki)
        {
            GameObject.Destroy(anchor.gameObject);
        }

        return moveZanki;
    }

    public Vector3 GetLastPacViewport()
    {
        // Starts results on first use so the remaining count is captured before counting down.
        if (!_isResultIn)
        {
            NotifyResultIn();
        }

        // Picks the icon at min(remaining, 20) minus 1, so 3 remaining uses child 2 and 25
        // remaining uses child 19.
        Transform anchor = _guiGridLayoutGroup.transform.GetChild(Mathf.Min(_resultZankiCount, _drawZanki) - 1);

        _resultZankiCount--;

        // Canvas-relative position: half the canvas size plus the group position, offset by half
        // the group's width left and height up, plus the icon's grid position.
        Vector2 appearCanvasRelativeSpacePos = (_canvasRectTransform.sizeDelta * 0.5f) + _selfRectTransform.anchoredPosition + (new Vector2(-_selfRectTransform.sizeDelta.x, _selfRectTransform.sizeDelta.y) * 0.5f) + anchor.GetComponent<Image>().rectTransform.anchoredPosition;
        // As in PopZanki, icons are removed only once the count drops below 20, here together with
        // their material copy.
        if (_resultZankiCount < _drawZanki)
        {
            GameObject.Destroy(anchor.GetComponent<Image>().material);
            GameObject.Destroy(anchor.gameObject);
        }

        // Dividing by the canvas size gives 0 to 1 coordinates across the canvas, with _pacAppearZ
        // as z.
        return new Vector3((appearCanvasRelativeSpacePos.x / _canvasRectTransform.sizeDelta.x), appearCanvasRelativeSpacePos.y / _canvasRectTransform.sizeDelta.y, _pacAppearZ);
    }
}
