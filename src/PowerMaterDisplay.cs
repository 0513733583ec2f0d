/*
 * Draws a powerup gauge, made of two gauge images and a center icon, at the position the controll
 * gives. It fills the gauge from the powerup time rate and flashes a white texture for a while
 * whenever that rate rises. It also loops the Ijike_Count tick sound while enemies are in blink
 * mode. The sprites and both gauge textures come from SetCharaAssetsInternal, and Update only
 * hides the images until those character assets are loaded. Each image gets its own material copy,
 * which OnDestroy destroys along with stopping the sound. NotifyEndGame stops the tick and keeps
 * later Update calls from starting it again.
 */
using PCE2;
using UnityEngine;
using UnityEngine.UI;

public class PowerMaterDisplay : IngameGUIDisplay
{
    private Image[] _imageGauges;
    private Image _imageGhost;

    /// <summary>
    /// Rate written by the previous Update; a rise above it, such as 0.3 to 1.0, restarts the
    /// white-out.
    /// </summary>
    private float _beforeFrameGaugeRate;

    /// <summary>
    /// Remaining Update calls that use the white-out texture; set to _whiteOutCounterMax (20) on a
    /// rate rise and lowered by one each Update.
    /// </summary>
    private int _whiteOutCounter;
    private const int _whiteOutCounterMax = 20;
    private Sprite _powerupGauge;
    private Sprite _whiteOutGauge;

    private bool _isStopTick;
    /// <summary>
    /// Records whether the tick sound is started, so SetTickSoundEnable only plays or stops it when
    /// the wanted state changes.
    /// </summary>
    private bool _isPlayingTickSound;
    private bool _isInGame;

    private SoundManager.SEHandle _ijikeCountHandle;

    public PowerMaterDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll) : base(mono, canvas, controll)
    {
        _imageGauges = new Image[2];
        for (int i = 0; i < _imageGauges.Length; ++i)
        {
            _imageGauges[i] = FindComponentInObject<Image>("PowerMaterDisplay", "Gauge_" + (i + 1).ToString());
            // Per-display material copy, so SetTexture and SetFloat on _MeterTex and _Rate do not
            // change the shared material.
            _imageGauges[i].material = Object.Instantiate(_imageGauges[i].material);
            SetAlpha(_imageGauges[i], 0f, false);
        }
        _imageGhost = FindComponentInObject<Image>("PowerMaterDisplay", "Ghost");
        _imageGhost.material = Object.Instantiate(_imageGhost.material);
        SetAlpha(_imageGhost, 0f, false);

        _beforeFrameGaugeRate = 0f;
        _whiteOutCounter = 0;

        _isStopTick = false;
        _isPlayingTickSound = false;

        _isInGame = true;

        _ijikeCountHandle = null;

        SettingPosition();
    }

    public bool IsStopTick { set { _isStopTick = value; } }

    public override void Update()
    {
        // Kept hidden until character assets load, because _powerupGauge and _whiteOutGauge stay
        // unset until SetCharaAssetsInternal runs.
        SetIsDraw(IsLoadedCharaAssets);
        if (IsLoadedCharaAssets == false)
        {
            return;
        }

        // The texture is chosen before the rise check below, so the white-out first appears on the
        // Update after the rise and lasts 20 calls.
        if (_whiteOutCounter > 0)
        {
            --_whiteOutCounter;
            foreach (Image image in _imageGauges)
            {
                image.material.SetTexture("_MeterTex", _whiteOutGauge.texture);
            }
        }
        else
        {
            foreach (Image image in _imageGauges)
            {
                image.material.SetTexture("_MeterTex", _powerupGauge.texture);
            }
        }

        // Outside a powerup the rate is 0, which empties the gauge; a drop to 0 never starts the
        // white-out.
        float rate = _controll.IsPowerupPac ? _controll.PowerupTimeRate : 0f;

        foreach (Image image in _imageGauges)
        {
            image.material.SetFloat("_Rate", rate);
        }

        // Mathf.Epsilon is tiny, so any increase over the last frame restarts the counter, and a
        // rate that keeps rising keeps the gauge white.
        if (rate > _beforeFrameGaugeRate + Mathf.Epsilon)
        {
            _whiteOutCounter = _whiteOutCounterMax;
        }
        _beforeFrameGaugeRate = rate;

        SettingPosition();
        // Called every Update, but SetTickSoundEnable acts only on a change; once _isInGame is
        // false this always passes false.
        SetTickSoundEnable(_controll.IsBlinkModeEnemy && _isInGame);
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        foreach (Image image in _imageGauges)
        {
            // While IsJustBlinkEnemy holds, the gauges get half the given alpha; the ghost icon
            // keeps the full value.
            SetAlpha(image, alpha * (_controll.IsJustBlinkEnemy ? 0.5f : 1f), toEnable);
        }
        SetAlpha(_imageGhost, alpha, toEnable);
    }

    public override void OnDestroy()
    {
        foreach (Image image in _imageGauges)
        {
            Object.Destroy(image.material);
        }
        Object.Destroy(_imageGhost.material);

        // Stops the sound only if SoundManager still holds the handle.
        if (_ijikeCountHandle != null &&
            SingletonMonoBehaviour<SoundManager>.Instance.IsContains(_ijikeCountHandle))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ijikeCountHandle);
            _ijikeCountHandle = null;
        }
    }

    /// <summary>
    /// Pause and Resume leave _isPlayingTickSound unchanged, so SetTickSoundEnable still treats a
    /// paused sound as playing.
    /// </summary>
    public void Pause()
    {
        if (_ijikeCountHandle != null &&
            SingletonMonoBehaviour<SoundManager>.Instance.IsContains(_ijikeCountHandle))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Pause(_ijikeCountHandle);
        }
    }

    public void Resume()
    {
        if (_ijikeCountHandle != null &&
            SingletonMonoBehaviour<SoundManager>.Instance.IsContains(_ijikeCountHandle))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Resume(_ijikeCountHandle);
        }
    }

    public void NotifyEndGame()
    {
        // Stops the sound first; after _isInGame is cleared, Update keeps requesting it off.
        SetTickSoundEnable(false);
        _isInGame = false;
    }

    protected override void SetIsDraw(bool isDraw)
    {
        foreach (Image image in _imageGauges)
        {
            image.enabled = isDraw;
        }
        _imageGhost.enabled = isDraw;
    }

    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {
        _powerupGauge = def.PowerGauge;
        _whiteOutGauge = def.PowerGaugeWhite;

        for (int i = 0; i < _imageGauges.Length; ++i)
        {
            _imageGauges[i].sprite = def.PowerGauge;
        }
        _imageGhost.sprite = def.PowerGaugeCenterIcon;
    }

    private void SettingPosition()
    {
        Vector2 pos = _controll.PowerMaterPosition;

        foreach (Image image in _imageGauges)
        {
            image.rectTransform.anchoredPosition = pos;
        }
        _imageGhost.rectTransform.anchoredPosition = pos;
    }

    private void SetTickSoundEnable(bool isEnable)
    {
        // Returns early on repeated requests for the same state, so the loop is not played again
        // each frame.
        if (_isPlayingTickSound == isEnable)
        {
            return;
        }

        if (isEnable)
        {
            _ijikeCountHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Ijike_Count, null);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _ijikeCountHandle);
        }
        _isPlayingTickSound = isEnable;
    }
}
