/*
 * Shows the remaining time, read each frame from _controll.NowTimerFrame as a count of frames at
 * 60 per second. The text is rebuilt only when that count changes: "M:SS" from one minute up,
 * seconds with tenths from ten seconds, and seconds with hundredths below that. When the count
 * reaches a whole-minute display from 1:00 upward, it blinks, vibrates and plays a sound. At zero
 * it blinks and vibrates only. Pause stops Update entirely, including the blink.
 */
using UnityEngine;
using UnityEngine.UI;
using PCE2.Font;
using System.Text;

public class TimerDisplay : IngameGUIDisplay
{
    private Text _text = null;
    private int _blinkCounter = 0;
    /// <summary>
    /// The blink lasts 60 frames and toggles every 7.
    /// </summary>
    private static readonly int _blinkTime = 60;
    private static readonly int _blickInterval = 7;
    
    /// <summary>
    /// -1 means no frame has been seen yet, which suppresses alerts on the first Update.
    /// </summary>
    private int _beforeTime = -1;
    
    private Color _defaultColor;

    private static readonly int _timeMin = 3600;
    private static readonly int _timeSec = 60;

    private StringBuilder _stringBuilder = null;

    private bool _isPause = false;
        

    public TimerDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll) : base(mono, canvas, controll)
    {
        _text = FindComponentInObject<Text>("TimerDisplay");

        _text.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);

		_text.material = UnityEngine.Object.Instantiate(_text.material);
       

        // Requests the digit and separator glyphs at the text's size up front.
        TextExtension.RequestCharacters(_text, "0123456789 ,.:", _text.fontSize);
		_blinkCounter = 0;
        _beforeTime = -1;
        _defaultColor = _text.color;

        _stringBuilder = new StringBuilder();
        _stringBuilder.Capacity = 32;

        _isPause = false;
    }

    public override void Update()
    {
        if (_isPause) return;

        SetIsDraw(IsLoadedMapAssets);

        int tmpCurrentTime = _controll.NowTimerFrame;

        if (_blinkCounter > 0)
        {
            _blinkCounter--;

            // Alternates every 7 frames between white and the map colour, e.g. 59/7 = 8 is even so
            // it shows white; alpha is forced to 1 either way.
            _text.color = ((_blinkCounter / _blickInterval) % 2 == 0) ? new Color(1.0f, 1.0f, 1.0f, 1.0f) : new Color(_defaultColor.r, _defaultColor.g, _defaultColor.b, 1.0f);
        }
        else
        {
            _text.color = new Color(_defaultColor.r, _defaultColor.g, _defaultColor.b, 1.0f);
        }

        if (tmpCurrentTime != _beforeTime)
        {
            if (_beforeTime >= 0)
            {
                // 3659 and 7259 leave 59 after % 3600, which is the first frame shown as "1:00"
                // and "2:00"; 59 itself is excluded by the > 3600 test.
                if (tmpCurrentTime > _timeMin && (tmpCurrentTime % _timeMin) == _timeSec - 1)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Finish, null);
                    _blinkCounter = _blinkTime;

                    Pce2Input.SetVibrate(Pce2Input.VibrateType.OCLOCK);
                }
                else if (tmpCurrentTime == 0)
                {
                    _blinkCounter = _blinkTime;
                    Pce2Input.SetVibrate(Pce2Input.VibrateType.OCLOCK);
                }
            }

            if (_timeMin <= tmpCurrentTime)
            {
                // For example, 4500 frames gives "1:15".
                _text.text = (tmpCurrentTime / _timeMin).ToString() + ":" +
                             (tmpCurrentTime % _timeMin / _timeSec).ToString("D2");
            }
            else if (_timeSec * 10 <= tmpCurrentTime)
            {
                // For example, 935 frames gives 15 seconds, and 35×10/60 = 5.83 becomes 5, shown
                // as "15.5"; the trailing % 10 never changes a value below 10.
                _text.text = (tmpCurrentTime % _timeMin / _timeSec).ToString() + "." +
                             (int)((float)(tmpCurrentTime % _timeSec * 10) / _timeSec % 10);
            }
            else
            {
                // For example, 599 frames gives 9 seconds, and 59×100/60 = 98.3 becomes 98, shown
                // as "9.98"; 30 frames gives "0.50".
                _text.text = (tmpCurrentTime % _timeMin / _timeSec).ToString() + "." +
                             ((int)((float)(tmpCurrentTime % _timeSec * 100) / _timeSec)).ToString("D2");
            }
        }
        // Stored every frame, so an unchanged count skips the rebuild and the alerts.
        _beforeTime = tmpCurrentTime;

    }

    public override void OnDestroy()
    {
        UnityEngine.Object.Destroy(_text.material);
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        SetAlpha<Text>(_text, alpha, toEnable);
    }

    protected override void SetIsDraw(bool isDraw)
    {
        _text.enabled = isDraw;
    }

    protected override void SetMapAssetsInternal(MapDependentSettingParam def)
    {
        // エフェクトの解除
        // マテリアルがFancy-Textならマテリアルを参照にもどす
        TextEffectParams.ResetEffect(_text);

        // 文字色を変える
        _text.color = def.TimerType.BaseColor;

        // 補正用に文字色データを再設定する。
        _defaultColor = _text.color;

        // エフェクトの付与
        foreach (int index in def.TimerType.TextEffectIndices)
        {
            def.TextEffects[index].SettingEffect(_text);
        }
    }

    /// <summary>
    /// While paused _beforeTime is not updated, so the first frame after Resume compares against
    /// the last value seen before the pause.
    /// </summary>
    public void Pause()
    {
        _isPause = true;
    }

    public void Resume()
    {
        _isPause = false;
    }
}
