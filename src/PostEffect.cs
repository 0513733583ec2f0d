/*
 * Applies a shader-based post effect on the attached camera. Awake builds a material from the
 * serialized shader, and each OnRenderImage pushes gamma, threshold and brightness exponent into
 * that material before blitting. The exponent is blended between 1 and the inspector value by a
 * static rate that every instance shares. When the component is not marked for the option camera
 * and the manager has a low-resolution main-game texture, the output goes into the manager's
 * MAIN_GAME texture. Otherwise it goes to the usual destination.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// PCEのポストエフェクトをかけるクラス
/// シーンで適用するカメラのゲームオブジェクトにつける
/// シェーダー属性を変更 = _propertyをいじればインスペクタから行える
/// </summary>
[RequireComponent(typeof(Camera))]
public class PostEffect : MonoBehaviour
{
    // シェーダー
    [SerializeField] private Shader _shader;    //シェーダー
    private Material _material;                 //マテリアル

    private static readonly float _colorBaseUp = 3.92156862745098e-3f;// 1.0/255.0
    
    [SerializeField] private bool _attachToOptionCamera = false;  //OptionMenuに張る時はtrue
    
    private bool _enable = false;//ポストエフェクト有効
    public bool Enable
    {
        get { return _enable; }
        set { _enable = value; }
    }
    
    //発光の演出が行われる割合　0.0 - 1.0
    private static float _brightnessAdjustRate = 0.0f;
    public static float BrightnessAdjustRate {
        get{ return _brightnessAdjustRate; }
        // Out-of-range input is clamped rather than rejected, so 1.5 is stored as 1 and -0.2 as 0.
        set{ _brightnessAdjustRate = Mathf.Clamp(value,0.0f,1.0f); }
    }
    
    // 公開パラメータ（インスペクタから操作できる）
    [SerializeField] private float _gamma               = 1.0f;
    [SerializeField] [Range(0f,1f)] private float _brightnessThresh     = 0.65f;
    [SerializeField] [Range(1f,4f)] private float _brightnessAdjustPow  = 1.0f;
 
    
    //定数
    private readonly float _brightnessAdjustPowMin = 1;
    
    
    //初期化
    void Awake()
    {
        // OnRenderImage uses this material without a null check, so it must exist before the first
        // rendered frame.
        _material = new Material(_shader);
    }
    
    void Update ()
    {

    }
    
    /// <summary>
    /// OnRenderImageはOnPostRenderの前に処理される
    /// ここでマテリアルにパラメータを設定してポストエフェクトを適用する
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        float gamma = _gamma;
        float thresh = _brightnessThresh;
        
        // The rate picks a point between the minimum of 1 and the inspector exponent; for example,
        // rate 0 gives 1, and rate 0.5 with an exponent of 3 gives 2.
        float adjustPow = Mathf.Lerp(_brightnessAdjustPowMin,_brightnessAdjustPow,BrightnessAdjustRate);

        //Awakeで作成しているマテリアルに設定を送っています
        _material.SetFloat("_revGamma",1.0f / Mathf.Max(gamma,1.0e-3f));
        _material.SetFloat("_colorBaseUp",_colorBaseUp);
        _material.SetFloat("_brightThresh",thresh);
        // The shader receives the reciprocal, kept at or below 1 by the Max; an exponent of 2 is
        // sent as 0.5.
        _material.SetFloat("_brightnessAdjustPow",1.0f / Mathf.Max(adjustPow,1.0f));

        // Both conditions must hold for the output to be redirected into the main-game texture
        // instead of the camera's destination.
        if(!_attachToOptionCamera && 
           SingletonMonoBehaviour<RenderTextureManager>.Instance.GetRenderTexture(
               RenderTextureManager.TypeLabel.MAIN_GAME_LOW_RESO) != null)
        {
            // 一時RenderTextureへコピーし、メインゲームのRenderTextureへ転送する
            RenderTexture dest = SingletonMonoBehaviour<RenderTextureManager>.Instance.GetRenderTexture(
                RenderTextureManager.TypeLabel.MAIN_GAME);
            
            // The temporary texture takes MAIN_GAME's size, depth and format, not the source's.
            RenderTexture tmp = RenderTexture.GetTemporary(dest.width,dest.height,dest.depth,dest.format);
            
            // This copies the unprocessed image first, so that the material is applied only on the
            // second blit into MAIN_GAME.
            Graphics.Blit(source,tmp);
            
            Graphics.Blit(tmp,dest,_material);
            
            // Every temporary texture obtained above has to be handed back here, or a pooled
            // texture is held each frame.
            RenderTexture.ReleaseTemporary(tmp);
        }else{
            // This is the default path, used by the option-menu camera and whenever the
            // low-resolution texture has not been created.
            Graphics.Blit(source,destination,_material);
        }
    }
}
