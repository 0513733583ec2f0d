/*
 * Shows the best record for the current game mode (high score, best time, target score or boss
 * defeat count) with a rank sprite, and hides it during tutorials and score-attack practice. The
 * constructor finds the text and image nodes under the canvas, gives each its own material copy,
 * writes the mode's label, places the rank image, and then records the starting positions that
 * Update offsets from. Each Update works out visibility again and reformats the number only when
 * the value read from the controller differs from the last one shown, sliding the rank image or
 * boss counter left as the digit count grows. Map and character assets restyle the texts and set
 * the boss icon, while FallDown and StopFallDown attach and remove a physics body on the label.
 */
using UnityEngine;
using UnityEngine.UI;
using PCE2.Font;

public class HiScoreDisplay : IngameGUIDisplay
{
    /// <summary>
    /// Every named node must exist under the canvas, because FindComponentInObject returns null for
    /// a missing path and the next line then dereferences it.
    /// </summary>
    public HiScoreDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll, DisplayGame.UIType uiType, Sprite[] rankSprites) : base(mono, canvas, controll)
    {
        Font scoreHiScoreTextFont = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_30);
        Font scoreNumTextFont = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_60);

        _hiScoreText = FindComponentInObject<Text>("HiScoreDisplay");
        _hiScoreText.font = scoreHiScoreTextFont;
        // Each graphic gets its own material copy, so the alpha that SetAlphaAllObject writes into
        // "_Color" affects only this display; OnDestroy destroys these copies.
        _hiScoreText.material = Object.Instantiate(_hiScoreText.material);

        _rankImage = FindComponentInObject<Image>("HiScoreDisplay", "Rank");
        _rankImage.material = Object.Instantiate(_rankImage.material);

        _numText = FindComponentInObject<Text>("HiScoreDisplay", "Other", "Num");
        _numText.font = scoreNumTextFont;
        _numText.material = Object.Instantiate(_numText.material);

        _bossNumText = FindComponentInObject<Text>("HiScoreDisplay", "Boss", "Num");
        _bossNumText.font = scoreNumTextFont;
        _bossNumText.material = Object.Instantiate(_bossNumText.material);

        _bossPacImage = FindComponentInObject<Image>("HiScoreDisplay", "Boss", "Pac");
        _bossPacImage.material = Object.Instantiate(_bossPacImage.material);

        _uiType = uiType;

        // Time attack moves the rank image 120 units left of (-30, -7.5), to (-150, -7.5). An
        // unlisted UI type keeps the prefab's label text and position.
        switch (_uiType)
        {
            case DisplayGame.UIType.ScoreAttack:
                _hiScoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_02HiScore);
                _rankImage.rectTransform.anchoredPosition = _defaultRankSpritePosition;
                break;

            case DisplayGame.UIType.TimeAttack:
                _hiScoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_04BestTime);
                _rankImage.rectTransform.anchoredPosition = _defaultRankSpritePosition + Vector2.left * _defaultTimeAttackRankSpriteSlideX;
                break;

            case DisplayGame.UIType.TimeAttackByScore:
                _hiScoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_05TargetScore);
                _rankImage.rectTransform.anchoredPosition = _defaultRankSpritePosition;
                break;

            case DisplayGame.UIType.Boss:
                _hiScoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_06BestRecord);
                _rankImage.rectTransform.anchoredPosition = _defaultRankSpritePosition;
                break;

            default:
                break;
        }

        // These positions are captured after the switch, so Update's shifts are relative to the
        // mode-specific position and not the prefab's.
        _defaultRankImagePosition = _rankImage.rectTransform.anchoredPosition;
        _defaultBossNumTextPosition = _bossNumText.rectTransform.anchoredPosition;
        _defaultBossPacImagePosition = _bossPacImage.rectTransform.anchoredPosition;

        _rankSprites = rankSprites;
        _isDrawRank = false;

        _rigidbody2D = null;
        // -1 differs from any record of zero or more, so the first Update formats the number.
        _beforeBestRecord = -1;
    }

    public override void Update()
    {
        // The display is drawn only after both character and map assets have been applied, and
        // never in score-attack practice; SetIsDraw additionally hides everything during
        // tutorials.
        SetIsDraw(
            IsLoadedCharaAssets
            && IsLoadedMapAssets
            && !(
                Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK
                && Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice())
        );

        // BestRank is read every frame, so the rank image appears as soon as any rank exists.
        _isDrawRank = _controll.BestRank != PCE2.Define.PlayRank.None;

        switch (_uiType)
        {
            case DisplayGame.UIType.ScoreAttack:

                // Work is done only when the record changes; _beforeBestRecord is shared by all
                // modes as the last value shown.
                int bestScore = (int)_controll.BestRecord;
                if (bestScore != _beforeBestRecord)
                {
                    int score = (int)_controll.BestRecord;
                    _numText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber(score);

                    // Counts decimal digits: 0 gives 0 and 12345 gives 5.
                    int digit = 0;
                    for (int result = score; result > 0; result /= 10)
                        digit++;

                    // For 12345, digit is 5 and difDigit is 2, and separators come to (2-1)/3+1 =
                    // 1, so the rank moves left by two number widths plus one dot width. With
                    // three digits or fewer, the position is not touched.
                    if (digit > 3)
                    {
                        int difDigit = digit - 3;
                        _rankImage.rectTransform.anchoredPosition = _defaultRankImagePosition + Vector2.left * (difDigit * ScoreDisplay._numWidth + (((difDigit - 1) / 3 + 1) * ScoreDisplay._dotWidth));
                    }

                    _beforeBestRecord = bestScore;
                }

                break;

            case DisplayGame.UIType.TimeAttack:

                int bestTime = (int)_controll.BestRecord;
                if (bestTime != _beforeBestRecord)
                {
                    // BestRecord is read in 1/60-second units. For 7530, bestTimeSec is 125,
                    // giving "02:05"; the remainder 30 becomes 30/60*100 = 50, so the text is
                    // "02:05.50".
                    int bestTimeSec = bestTime / 60;
                    _numText.text = (bestTimeSec / 60).ToString("D2") + ":" + (bestTimeSec % 60).ToString("D2") + "." + (((int)(bestTime % 60 / 60.0f * 100)).ToString("D2"));
                    _beforeBestRecord = bestTime;
                }

                break;

            case DisplayGame.UIType.TimeAttackByScore:

                // This mode shows the controller's ScoreQuota rather than BestRecord, but it uses
                // the same change cache.
                int scoreQuota = _controll.ScoreQuota;
                if (scoreQuota != _beforeBestRecord)
                {
                    _numText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber(scoreQuota);
                    _beforeBestRecord = scoreQuota;
                }

                break;

            case DisplayGame.UIType.Boss:

                int beatenEnemyNum = (int)_controll.BestRecord;
                if (beatenEnemyNum != _beforeBestRecord)
                {
                    // A count of 0 yields digit2 = 0, which would shift one width to the right;
                    // SetIsDraw hides both boss objects when the record is 0.
                    int digit2 = 0;
                    for (int result = beatenEnemyNum; result > 0; result /= 10)
                        digit2++;

                    _bossNumText.text = "X" + beatenEnemyNum;
                    // The counter and icon move left together by one number width per digit beyond
                    // the first, so 123 shifts them two widths.
                    _bossNumText.rectTransform.anchoredPosition = _defaultBossNumTextPosition + Vector2.left * (ScoreDisplay._numWidth * (digit2 - 1));
                    _bossPacImage.rectTransform.anchoredPosition = _defaultBossPacImagePosition + Vector2.left * (ScoreDisplay._numWidth * (digit2 - 1));
                    _beforeBestRecord = beatenEnemyNum;
                }
                break;

            default:
                break;
        }

        // BestRank is used directly as an index, so _rankSprites needs an entry for every rank
        // value other than None.
        if (_isDrawRank)
            _rankImage.sprite = _rankSprites[(int)_controll.BestRank];
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {

        // Alpha is only forwarded; the base helper decides whether each graphic actually changes.
        SetAlpha(_hiScoreText, alpha, toEnable);
        SetAlpha(_rankImage, alpha, toEnable);
        SetAlpha(_numText, alpha, toEnable);
        SetAlpha(_bossNumText, alpha, toEnable);
        SetAlpha(_bossPacImage, alpha, toEnable);
    }

    public override void OnDestroy()
    {
        // These are the material copies made in the constructor.
        Object.Destroy(_hiScoreText.material);
        Object.Destroy(_rankImage.material);
        Object.Destroy(_numText.material);
        Object.Destroy(_bossNumText.material);
        Object.Destroy(_bossPacImage.material);
    }

    /// <summary>
    /// Without a GameFramework instance, the method returns and every enabled state stays as it
    /// was.
    /// </summary>
    protected override void SetIsDraw(bool isDraw)
    {
        GameFramework framework = GameFramework.Instance;
        if (framework == null)
            return;

        GameTuningParamCource cource = framework.GetGamePlayInfo().GetTuningParamCource();

        //チュートリアル中なら消える
        if (cource.IsTutorial())
        {
            _hiScoreText.enabled = false;
            _rankImage.enabled = false;
            _numText.enabled = false;
            _bossNumText.enabled = false;
            _bossPacImage.enabled = false;
            return;
        }

        // Boss mode shows only the boss counter and icon, and only when its record is nonzero; in
        // that case the label is hidden too. The other modes show the label and _numText instead.
        // The rank follows _isDrawRank in every mode.
        _hiScoreText.enabled = (isDraw) && !(_uiType == DisplayGame.UIType.Boss && _controll.BestRecord == 0);
        _rankImage.enabled = (isDraw) && _isDrawRank;
        _numText.enabled = (isDraw) && !(_uiType == DisplayGame.UIType.Boss);
        _bossNumText.enabled = (isDraw) && _uiType == DisplayGame.UIType.Boss && _controll.BestRecord != 0;
        _bossPacImage.enabled = (isDraw) && _uiType == DisplayGame.UIType.Boss && _controll.BestRecord != 0;
    }

    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {
        _bossPacImage.sprite = def.BossPacIcon;
    }

    protected override void SetMapAssetsInternal(MapDependentSettingParam def)
    {
        // Each text is reset before its color and effects are applied. The label and number share
        // the ScoreType style, while the boss counter uses ShotStockAndEatCounterType.
        TextEffectParams.ResetEffect(_hiScoreText);
        TextEffectParams.ResetEffect(_numText);
        {
            _hiScoreText.color = def.ScoreType.BaseColor;
            _numText.color = def.ScoreType.BaseColor;

            // Each index selects an entry in def.TextEffects, so every listed index must be in
            // range.
            foreach (int effectIdx in def.ScoreType.TextEffectIndices)
            {
                def.TextEffects[effectIdx].SettingEffect(_hiScoreText);
                def.TextEffects[effectIdx].SettingEffect(_numText);
            }
        }

        TextEffectParams.ResetEffect(_bossNumText);
        {
            _bossNumText.color = def.ShotStockAndEatCounterType.BaseColor;

            foreach (int effectIdx in def.ShotStockAndEatCounterType.TextEffectIndices)
            {
                def.TextEffects[effectIdx].SettingEffect(_bossNumText);
            }
        }
    }

    public void FallDown()
    {
        // Adds a physics body to the label's object so it falls at half gravity after a push up
        // and to the right, with a clockwise spin from the negative angular velocity.
        _rigidbody2D = _hiScoreText.gameObject.AddComponent<Rigidbody2D>();
        _rigidbody2D.useAutoMass = true;
        _rigidbody2D.gravityScale = 0.5f;

        _rigidbody2D.velocity += new Vector2(0.8f, 0.8f);
        _rigidbody2D.angularVelocity -= 10;
    }

    public void StopFallDown()
    {
        // The body is only removed; the label stays wherever the physics left it.
        if (_rigidbody2D != null)
        {
            Object.Destroy(_rigidbody2D);
            _rigidbody2D = null;
        }
    }

    /// <summary>
    /// These graphics are found once in the constructor and are used by every other member.
    /// </summary>
    private Text _hiScoreText;
    private Image _rankImage;
    private Text _numText;
    private Text _bossNumText;
    private Image _bossPacImage;

    DisplayGame.UIType _uiType;
    Sprite[] _rankSprites;
    Vector2 _defaultRankImagePosition;
    Vector2 _defaultBossNumTextPosition;
    Vector2 _defaultBossPacImagePosition;
    /// <summary>
    /// This is the rank image's anchored position before any mode-specific or digit-based shift.
    /// </summary>
    private static readonly Vector2 _defaultRankSpritePosition = new Vector2(-30.0f, -7.5f);
    private static readonly float _defaultTimeAttackRankSpriteSlideX = 120.0f;
    Rigidbody2D _rigidbody2D;
    bool _isDrawRank;
    /// <summary>
    /// Holds the last value formatted in Update, or -1 before the first one.
    /// </summary>
    int _beforeBestRecord;
}
