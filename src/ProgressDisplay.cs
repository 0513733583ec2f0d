/*
 * Shows score progress toward the quota as a percentage text, but only for the TimeAttackByScore
 * UI type. Every method returns at once for any other type, and for those types _progressText is
 * never looked up. Text colour and effects come from the map's fruit type in SetMapAssetsInternal.
 * Update divides NowRecord by ScoreQuota, clamps the result to 1, and rewrites the text only when
 * the shown value can change.
 */
using UnityEngine;
using UnityEngine.UI;
using PCE2;

public class ProgressDisplay : IngameGUIDisplay
{
    private Text _progressText;
    private DisplayGame.UIType _uiType;

    private float _beforeProgress;

    public ProgressDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll, DisplayGame.UIType uiType) : base(mono, canvas, controll)
    {
        _uiType = uiType;
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        _progressText = FindComponentInObject<Text>("ProgressDisplay");
        _progressText.text = "0.00%";
        _progressText.font = Singleton<FontManager>.Instance.GetFont(PCE2.Font.FontList.PACSTER_t);
        _progressText.material = Object.Instantiate(_progressText.material);
        TextExtension.RequestCharacters(_progressText, _progressText.text, _progressText.fontSize);

        _beforeProgress = 0f;
    }

    public override void Update()
    {
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        // A quota at or below 0.00005 returns before SetIsDraw and before the division, which
        // keeps the quota from being used as a divisor when it is zero.
        if (_controll.ScoreQuota <= 0.00005f)
        {
            return;
        }

        SetIsDraw(IsLoadedMapAssets);

        // Example: NowRecord 1234 and ScoreQuota 5000 give 0.2468, which format P2 shows as
        // "24.68%"; Replace removes any space the culture puts before the percent sign.
        float progress = Mathf.Min((float)_controll.NowRecord / (float)_controll.ScoreQuota, 1f);
        // Rewrites only after a rise of at least 0.00005, half the 0.01% shown step, or near 100%;
        // a falling score leaves the text as it was.
        if (_beforeProgress + 0.00005f <= progress || 0.99995f <= progress)
        {
            _progressText.text = progress.ToString("P2").Replace(" ", string.Empty);

            _beforeProgress = progress;
        }
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        SetAlpha(_progressText, alpha, toEnable);
    }

    public override void OnDestroy()
    {
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        Object.Destroy(_progressText.material);
    }

    protected override void SetIsDraw(bool isDraw)
    {
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        _progressText.enabled = isDraw;
    }

    protected override void SetMapAssetsInternal(MapDependentSettingParam def)
    {
        if (_uiType != DisplayGame.UIType.TimeAttackByScore)
        {
            return;
        }

        // Clears the earlier effects first so that effects from a previous map do not add up with
        // the new ones.
        TextEffectParams.ResetEffect(_progressText);
        _progressText.color = def.GetFruitType.BaseColor;
        foreach (int effectIndex in def.GetFruitType.TextEffectIndices)
        {
            def.TextEffects[effectIndex].SettingEffect(_progressText);
        }
    }
}
