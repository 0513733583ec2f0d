/*
 * A serializable description of one text effect. Its type picks which effect component
 * SettingEffect adds to a Text's GameObject and which serialized fields are copied into it.
 * ResetEffect undoes this by removing every component of the five kinds and dropping the
 * "Fancy-Text" material. SettingEffect always adds a new component rather than reusing one, so
 * callers run ResetEffect before applying a new list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// テキストにかけるエフェクトのパラメータ
/// </summary>
[Serializable]
public class TextEffectParams
{
    /// <summary>
    /// テキストにかけるエフェクト
    /// 追加でエフェクトをつけたい場合はここに追加してSettingEffectメソッドにかける処理を追加する
    /// </summary>
    public enum EffectType
    {
        /// <summary>文字間は入れ（プロジェクトウィザード作成時にインポートした際、左揃いにするために必要だった）</summary>
        CharacterSpacing,
        /// <summary>縁取り</summary>
        BetterOutline,
        /// <summary>奥行き</summary>
        DepthEffect,
        /// <summary>上色変え</summary>
        GradientColor,
        /// <summary>別のテクスチャで塗り替える</summary>
        OverlayTexture,
    }

    [SerializeField]
    private EffectType _effectType;
    [SerializeField]
    private float _spacingOffset;
    /// <summary>
    /// Used as the outline colour, the depth colour and the first gradient colour, depending on the
    /// type.
    /// </summary>
    [SerializeField]
    private Color _effectColor;
    [SerializeField]
    private Color _secondColor;
    /// <summary>
    /// Shared field: the outline offset for BetterOutline and the direction and depth for
    /// DepthEffect.
    /// </summary>
    [SerializeField]
    private Vector2 _distance;
    [SerializeField]
    private GradientColor.ColorMode _gradientColorMode;
    [SerializeField]
    private Texture _overlayTexture;
    [SerializeField]
    private OverlayTexture.ColorMode _overlayTextureColorMode;

    /// <summary>
    /// エフェクトをテキストに掛ける
    /// </summary>
    public void SettingEffect(Text text)
    {
        switch (_effectType) 
        {
            case EffectType.CharacterSpacing:
                CharacterSpacing characterSpacing = text.gameObject.AddComponent<CharacterSpacing>();
                characterSpacing.offset = _spacingOffset;
                break;

            case EffectType.BetterOutline:
                BetterOutline betterOutline = text.gameObject.AddComponent<BetterOutline>();
                betterOutline.effectColor = _effectColor;
                betterOutline.effectDistance = _distance;
                break;

            case EffectType.DepthEffect:
                DepthEffect depthEffect = text.gameObject.AddComponent<DepthEffect>();
                depthEffect.effectColor = _effectColor;
                depthEffect.effectDirectionAndDepth = _distance;
                break;

            case EffectType.GradientColor:
                GradientColor gradientColor = text.gameObject.AddComponent<GradientColor>();
                gradientColor.colorMode = _gradientColorMode;
                gradientColor.firstColor = _effectColor;
                gradientColor.secondColor = _secondColor;
                break;

            case EffectType.OverlayTexture:
                OverlayTexture overlayTexture = text.gameObject.AddComponent<OverlayTexture>();
                overlayTexture.colorMode = _overlayTextureColorMode;
                overlayTexture.overlayTexture = _overlayTexture;
                // The overlay also switches the text to the "Fancy-Text" material loaded from
                // Resources; ResetEffect looks for this exact name.
                text.material = Resources.Load<Material>("Fancy-Text");
                break;
        }
    }

    /// <summary>
    /// テキストにかかっているエフェクトを消す
    /// </summary>
    public static void ResetEffect(Text text)
    {
        // マテリアルがFancy-Textならマテリアルを参照にもどす
        if(text.material.name == "Fancy-Text")
        {
            // A null material makes the UI text fall back to its default material; any other
            // material is left in place.
            text.material = null;
        }

        var gobj = text.gameObject;

        // Object.Destroy is deferred to the end of the frame, so removed components still exist
        // alongside effects added in the same frame.
        RemoveComponents<CharacterSpacing>(gobj);
        RemoveComponents<BetterOutline>(gobj);
        RemoveComponents<DepthEffect>(gobj);
        RemoveComponents<GradientColor>(gobj);
        RemoveComponents<OverlayTexture>(gobj);
    }

    private static void RemoveComponents<Type>(GameObject gameObject) where Type : Component
    {
        // Destroys every component of the kind, so effects added more than once are all removed.
        foreach(var component in gameObject.GetComponents<Type>())
        {
            UnityEngine.Object.Destroy(component);
        }
    }

}
