/*
 * A camera image effect that blurs and darkens the rendered frame. While Enable is set, Update
 * ramps a blur amount toward _bokashiPow and a darkening amount toward _blackFilterRateMax, and
 * ramps both back to zero when it is cleared. OnRenderImage turns those amounts into a chain of
 * blits through three screen-scaled render textures. The textures are created in Awake, recreated
 * when the screen width changes, and released on destroy.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class UIFilter : MonoBehaviour
{
    [SerializeField]
    private Shader _shader;
    private Material _material;

    [SerializeField]
    private Shader _frostedGlassShader;
    private Material _frostedGrassMaterial;

    [Range(0.0f, 50.0f)]
    [SerializeField]
    private int _bokashiPow = 10;

    [Range(0.0f, 1.0f)]
    [SerializeField]
    private float _blackFilterRateMax = 0.5f;

    /// <summary>
    /// Seconds that a full ramp up or down takes.
    /// </summary>
    [SerializeField]
    private float _filterTime = 0.15f;


    private float _curFilterRate;
    private float _curBlackFilterRate;

    private bool _enable;

    private RenderTexture _bokashiRT;
    private RenderTexture _bokashiRTHalf;
    private RenderTexture _bokashiRTThird;

    /** プロパティ */
    public float FilterRate
    {
        get { return _curFilterRate; }
        private set { _curFilterRate = value; }
    }

    public bool Enable
    {
        set { _enable = value; }
        get { return _enable; }
    }

    /**
     *  初期化
     */
    private void Awake()
    {
        _material = new Material(_shader);
        _frostedGrassMaterial = new Material(_frostedGlassShader);

        CreateRenderTexture();
    }

    /**
     *  毎フレーム
     */
    private void Update()
    {
        float sign = 1.0f;
        if( !_enable ) {
            sign = -1.0f;
        }

        // These are per-second rates that cover the whole range in _filterTime: with 10 and 0.15,
        // the blur moves about 66.7 per second and the darkening 0.5/0.15, about 3.33.
        float xRate = ( _bokashiPow / _filterTime ) * sign;
        float yRate = ( _blackFilterRateMax / _filterTime ) * sign;

        // Steps by a fixed frame-time constant rather than the measured frame delta.
        float timePerFrame = PCE2.Define.GameConstants.TimePerFrame;

        _curFilterRate = Mathf.Clamp( _curFilterRate + xRate * timePerFrame, 0, _bokashiPow );
        _curBlackFilterRate = Mathf.Clamp( _curBlackFilterRate + yRate * timePerFrame, 0, _blackFilterRateMax );


        // Only a width change triggers reallocation, so a height-only change keeps the old
        // textures.
        if( _bokashiRT == null || _bokashiRT.width != Screen.width ) {
            CreateRenderTexture();
        }
    }

    private void OnDestroy()
    {
        ReleaseRenderTextures();
    }

    private void ReleaseRenderTextures()
    {
        if( _bokashiRT != null ) { _bokashiRT.Release(); Destroy( _bokashiRT ); _bokashiRT = null; }
        if( _bokashiRTHalf != null ) { _bokashiRTHalf.Release(); Destroy( _bokashiRTHalf ); _bokashiRTHalf = null; }
        if( _bokashiRTThird != null ) { _bokashiRTThird.Release(); Destroy( _bokashiRTThird ); _bokashiRTThird = null; }
    }

    // RenderTexture生成
    private void CreateRenderTexture()
    {
        // Releases the previous set first, so it is freed before the new textures replace it.
        ReleaseRenderTextures();

        RenderTexture rt = new RenderTexture( Screen.width, Screen.height, 24 );
        rt.generateMips = false;


        RenderTexture rtHalf = new RenderTexture( (int)( Screen.width * 0.5f ), (int)( Screen.height * 0.5f ), 24 );
        rtHalf.generateMips = false;


        RenderTexture rtThird = new RenderTexture( (int)( Screen.width * 0.333f ), (int)( Screen.height * 0.333f ), 24 );
        rtThird.generateMips = false;


        if( rt != null && rtHalf != null )
        {
            this._bokashiRT = rt;
            this._bokashiRTHalf = rtHalf;
            this._bokashiRTThird = rtThird;
        }
    }


    /** 画面効果 */
    private void OnRenderImage( RenderTexture source, RenderTexture destination )
    {
        if( _curFilterRate > 0.0f )
        {
            // The pass count is the whole part of the rate, at least 1: 3.7 gives 3 and 0.4 gives
            // 1.
            int loopCount = Mathf.Max( (int)( Mathf.Floor( _curFilterRate ) ), 1 );

            _frostedGrassMaterial.SetFloat( "_FilterRate", _curFilterRate );
            Graphics.Blit( source, _bokashiRT, _frostedGrassMaterial );

            Graphics.Blit( _bokashiRT, _bokashiRTHalf );

            // Each pass resamples half size down to third size and back again.
            for( int i = 0; i < loopCount; i++ )
            {
                Graphics.Blit( _bokashiRTHalf, _bokashiRTThird );
                Graphics.Blit( _bokashiRTThird, _bokashiRTHalf );
            }

            Graphics.Blit( _bokashiRTHalf, _bokashiRT );

            _material.SetFloat( "_blackRate", _curBlackFilterRate );
            _material.SetFloat( "_widthOne", 1.0f / Screen.width );
            _material.SetFloat( "_heightOne", 1.0f / Screen.height );
            // 1/(2n+1)^2, for example 1/49 for 3 passes, goes to the final shader alongside
            // _loopCount.
            _material.SetFloat( "_divisor", 1.0f / ( ( loopCount * 2 + 1 ) * ( loopCount * 2 + 1 ) ) );

            _material.SetInt( "_loopCount", loopCount );

            Graphics.Blit( _bokashiRT, destination, _material );
        }
        else
        {
            // At zero the frame is copied through unchanged.
            Graphics.Blit( source, destination );
        }
    }
}
