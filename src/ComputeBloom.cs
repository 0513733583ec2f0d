/*
 * Produces a bloom image for the camera with a compute shader. Each frame before culling, it takes
 * a render texture from the render texture manager and extracts its bright pixels into a fixed
 * 512x256 buffer. It then runs alternating vertical and horizontal blur kernels down a chain of
 * buffers. When the camera image is rendered, the last buffer used is handed to a composite
 * material. The buffers are allocated once in Awake and checked for recreation in each Update.
 * Without compute shader support every step is skipped and the image is copied through unchanged.
 */
using UnityEngine;
using System;

//ComputeShader使用版Bloom
[AddComponentMenu("Camera")]
public class ComputeBloom : MonoBehaviour
{
    /// <summary>
    /// Caps the iteration slider and sizes the buffer chain: 5 iterations need 5*2+1 = 11 textures.
    /// </summary>
    private const int maxIteration = 5;

    private static readonly int renderTextureSizeX = 512;
    private static readonly int renderTextureSizeY = 256;
    /// <summary>
    /// For 512x256 this is 128. Both kernels use it as the group count along one axis: (1,128,1)
    /// for vertical and (128,1,1) for horizontal.
    /// </summary>
    private static readonly int dispatchNum = renderTextureSizeX * renderTextureSizeY / 1024;

    //ブルームの強さ
    [Range(0.0f, 5.0f)]
    [SerializeField]
    private float intensity = 1.0f;

    //輝度抽出のしきい値
    [Range(-0.5f, 1f)]
    [SerializeField]
    private float threshold = -0.5f; //0よりも小さい値なのは、正直必要ですが使いたいとき向け

    //ブラーをかける回数
    [Range(1, maxIteration)]
    [SerializeField]
    private int iteration = 1;

    //ブラー処理を行う距離
    [Range(0, 50)]
    [SerializeField]
    private int distance = 1;

    //以下ライブラリ側に持たせる変数
    private ComputeShader bloomTextureCreateCompute;
    /// <summary>
    /// Index 0 holds the luminance pass, odd indices hold vertical results and even indices from 2
    /// hold horizontal results, so index iteration*2 is the finished bloom.
    /// </summary>
    private RenderTexture[] bloomTextures;
    private Material bloomMaterial;
    private Material getLuminanceMaterial;

    /// <summary>
    /// Every callback checks this first, because when it is false the textures and materials are
    /// never created.
    /// </summary>
    private bool isSupportCompute;

    void Awake()
    {
        isSupportCompute = SystemInfo.supportsComputeShaders;

        if (!isSupportCompute)
        {
            return;
        }
        
        bloomTextureCreateCompute = Resources.Load<ComputeShader>("BloomTextureCreateCompute");
        // The instance copies receive the SetFloat calls below; OnDestroy destroys them.
        bloomMaterial = Instantiate(Resources.Load<Material>("BloomMaterial"));
        getLuminanceMaterial = Instantiate(Resources.Load<Material>("GetLuminanceMaterial"));

        //ブラー処理に必要なテクスチャ生成
        bloomTextures = new RenderTexture[maxIteration*2+1];
        
        for(int i = 0; i < bloomTextures.Length; i++)
        {
            bloomTextures[i] = new RenderTexture(renderTextureSizeX, renderTextureSizeY, 0, RenderTextureFormat.ARGB32);
            // A compute shader can only write to a render texture that has random write enabled
            // before Create.
            bloomTextures[i].enableRandomWrite = true;
            bloomTextures[i].Create();
        }
    }

    private void Update()
    {
        if (!isSupportCompute)
        {
            return;
        }

        for (int i = 0; i < bloomTextures.Length; i++)
        {
            // Runs over every buffer each frame, ahead of the next OnPreCull that writes into
            // them.
            RenderTextureReCreater.CheckAndReCreate(bloomTextures[i]);
        }
    }

    void OnDestroy()
    {
        // Stays null when Awake returned early for lack of compute support.
        if (bloomTextures != null)
        {
            for (int i = 0; i < bloomTextures.Length; i++)
            {
                bloomTextures[i].Release();
            }
        }

        if (Application.isPlaying)
        {
            Destroy(bloomMaterial);
            Destroy(getLuminanceMaterial);
        }
    }


    void OnPreCull()
    {
        if (!isSupportCompute)
        {
            return;
        }

        // The luminance pass reads this texture, not the camera's own image.
        RenderTexture source = SingletonMonoBehaviour<RenderTextureManager>.Instance.GetRenderTextureForBloom();
        
        //輝度抽出テクスチャ生成
        getLuminanceMaterial.SetFloat("_Threshold", threshold);
        Graphics.Blit(source, bloomTextures[0], getLuminanceMaterial);


        //Computeシェーダー用変数設定
        bloomTextureCreateCompute.SetInt("Distance", distance);
        bloomTextureCreateCompute.SetFloat("Intensity", intensity);
        // 1/sqrt(2*pi*distance); for distance 1 this is about 0.399.
        bloomTextureCreateCompute.SetFloat("GaussianCorrectionValue", 1 / Mathf.Sqrt(Mathf.PI * distance * 2));
        // 2*distance squared; for distance 3 this is 18.
        bloomTextureCreateCompute.SetFloat("GaussianDistance", Mathf.Pow(distance, 2) * 2);

        //回数分累乗に応じた大きさのブルームテクスチャを作る(縦横繰り返し)
        for (int i = 0; i < iteration; i++)
        {
            //縦ブルーム
            var kernel = bloomTextureCreateCompute.FindKernel("VerticalBloom");

            // Iteration i reads buffer 2i and writes 2i+1, then 2i+2. For iteration 2 the path is
            // 0→1→2→3→4, and 4 is what OnRenderImage uses.
            bloomTextureCreateCompute.SetTexture(kernel, "Source", bloomTextures[i * 2]);
            bloomTextureCreateCompute.SetTexture(kernel, "Dest", bloomTextures[i * 2 + 1]);

            bloomTextureCreateCompute.Dispatch(kernel, 1, dispatchNum, 1);

            //横ブルーム
            kernel = bloomTextureCreateCompute.FindKernel("HorizontalBloom");

            bloomTextureCreateCompute.SetTexture(kernel, "Source", bloomTextures[i * 2 + 1]);
            bloomTextureCreateCompute.SetTexture(kernel, "Dest", bloomTextures[(i + 1) * 2]);

            bloomTextureCreateCompute.Dispatch(kernel, dispatchNum, 1, 1);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        if (!isSupportCompute)
        {
            // Without compute support the image passes through untouched.
            Graphics.Blit(source, dest);
            return;
        }


        //最終ブルームテクスチャを送る
        bloomMaterial.SetTexture("_BloomTex", bloomTextures[iteration * 2]);
        // Shader pass 1 is chosen when the framework is in render texture mode, otherwise pass 0.
        Graphics.Blit(source, dest, bloomMaterial, SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode ? 1 : 0);
    }
}
