/*
 * Owns one render texture per TypeLabel below NUM, builds them from per-slot settings derived from
 * the current resolution, and assigns them as target textures to cameras found through BellaZaSet.
 * A resolution change passes through two fields. The request methods write a queue,
 * ApplyResolutionRequest moves it into the active request, and the next Update rebuilds the
 * settings and calls Create when the resolution differs. Update also asks RenderTextureReCreater
 * about every slot and reattaches cameras when it returns true. USE_ONE_TEXTURE_FOR_BLOOM chooses
 * between one shared bloom texture and three textures that GetRenderTextureForBloom composites.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レンダーテクスチャ管理クラス
/// </summary>
public class RenderTextureManager : SingletonMonoBehaviour<RenderTextureManager>
{
    // trueならBoss・床・迷路を1枚のレンダーテクスチャ（BLOOM）へ描画する
    // falseなら3枚のレンダーテクスチャを使い、GetRenderTextureForBloomで合成する
    public static bool USE_ONE_TEXTURE_FOR_BLOOM = true;

    /// <summary>
    /// The enum values index both _rtList and _rtSetting; NUM is 7, matching the seven entries in
    /// each array.
    /// </summary>
    public enum TypeLabel
    {
        BOSS = 0,
        FLOOR,                      // 床
        MAZE,                       // 迷路

        BLOOM,                      // Bossエフェクト、床エフェクト、迷路エフェクト放り込む専用

        OPTION_MENU,                // オプションメニューの画面
        MAIN_GAME_LOW_RESO,         // メインゲームの一部はシェーダーかけて低解像度で作成するので、UIなどの1080のレンダーテクスチャーへ合成
        MAIN_GAME,                  // メインゲーム、UIがあるrawimageがある方

        NUM
    };

    // 解像度
	public enum Resolution {
		/// <summary>
		/// None marks that no resolution request is pending; it has no entry in the resolution
		/// list.
		/// </summary>
		None= 0,

        p1080,
        p900,
        p720,
	};
	
    // RenderTextureの設定クラス
    private class RenderTextureSetting
    {
        public TypeLabel _type;
        public int _width;
        public int _height;
        public int _depth;
        public RenderTextureFormat _format;
        public int _antiAliasing;

        // デフォルトコンストラクタは封印
        private RenderTextureSetting()
        {

        }

        /// <summary>
        /// Anti-aliasing defaults to 1, meaning no multisampling.
        /// </summary>
        public RenderTextureSetting(TypeLabel type,int width,int height,int depth, RenderTextureFormat format,int antiAliasing = 1)
        {
            _type = type;
            _width = width;
            _height = height;
            _depth = depth;
            _format = format;
            _antiAliasing = antiAliasing;
        }
    }
	
    // 解像度セッティングクラス
	private class ResolutionSetting
	{
        public Resolution _type;
		public int _width;
        public int _height;

        // デフォルトコンストラクタは封印
        private ResolutionSetting()
        {

        }
        
        public ResolutionSetting(Resolution type, int width, int height)
		{
            _type = type;
			_width = width;
			_height = height;
		}
	}

    // 解像度
	private ResolutionSetting		_resolution;
	
    // 現在のRenderTexture
    private RenderTexture[]			_rtList = new RenderTexture[]{ null, null, null, null, null, null, null };

    // RenderResture設定リスト
    private RenderTextureSetting[]  _rtSetting = new RenderTextureSetting[]{ null, null, null, null, null, null, null };
	
	// 解像度リスト
	private List<ResolutionSetting>	_resolutionSettingList = new List<ResolutionSetting>();
	
    // 解像度(リクエスト用)
	private Resolution	_resolutionRequest = Resolution.None;
	
    // 解像度(リクエストキュー用 ApplyResolutionRequestでリクエストへ移す)
    private Resolution	_resolutionRequestQueue = Resolution.None;

    // MainGame用Rawimage
    private RawImage _mainRTRawImage;

    // 解像度などなどのメモ用
	private StringBuilder		_resolutinoInfo = new StringBuilder();
	
    // レンダーテクスチャを取得する
    public RenderTexture GetRenderTexture(TypeLabel type)
    {
        // An index at or past the array length, including NUM itself, yields null. A slot that has
        // not been created also yields null.
        if( _rtList == null || (int)type >= _rtList.Length )
        {
            return null;
        }
        
        return _rtList[(int)type];
    }
    
    // 発光で使うレンダーテクスチャを取得する
    // RenderTextureManager.USE_ONE_TEXTURE_FOR_BLOOM　の値でレンダーテクスチャの参照先が変わります
    public RenderTexture GetRenderTextureForBloom()
    {
        RenderTexture rt = GetRenderTexture(TypeLabel.BLOOM);
        
        // 1枚のレンダーテクスチャを使わない場合は3枚のレンダーテクスチャを合成する
        if(!USE_ONE_TEXTURE_FOR_BLOOM)
        {
            // The bloom texture becomes the render target and is cleared of both color and depth,
            // so each frame's layers are composited from an empty image.
            Graphics.SetRenderTarget(rt);
            GL.Clear(true, true, PCE2.Define.RenderConstants.ColorZero);

            // This blend material is used for the boss layer and the maze layer, which are blitted
            // with no extra parameters.
            Material mat = RenderOffScreenRT.GetBlendMaterial();

            // BOSS撮影Cameraが無効状態なら合成処理をすっとばす
            Camera cmcBoss = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_BOSS);
            if(cmcBoss != null &&
               cmcBoss.gameObject.activeSelf)
            {
                // BOSS, FLOOR and MAZE are only created when one bloom texture is not used.
                Graphics.Blit(_rtList[(int)TypeLabel.BOSS],mat);
            }
            
            // 床撮影Cameraが有効なら床の透明度を合成処理に渡す
            Camera cmcFloor =SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR);
            if(cmcFloor != null &&
               cmcFloor.gameObject.activeSelf)
            {
                // For the floor layer, the floor alpha is written into the blend material before
                // blitting, so the floor is mixed at that transparency.
                Material blendMat = RenderOffScreenRT.GetBlendMaterial();
                blendMat.SetFloat(RenderOffScreenRT.GetNameIdAlpha(),
                                  RenderOffScreenRT.FloorAlpha);
                
                Graphics.Blit(_rtList[(int)TypeLabel.FLOOR],blendMat);
            }

            // 深度バッファのみクリアする
            GL.Clear(true,false,PCE2.Define.RenderConstants.ColorZero);
            
            // 迷路撮影Cameraが無効状態なら合成処理をすっとばす
            Camera cmcMaze = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_MAZE);
            if(cmcMaze != null &&
               cmcMaze.gameObject.activeSelf)
            {
                Graphics.Blit(_rtList[(int)TypeLabel.MAZE],mat);
            }
        }
        
        // The BLOOM slot is returned in both modes; in three-texture mode it now holds the
        // composite of the active layers.
        return rt;
    }
    
    // 解像度から設定を返す
    ResolutionSetting GetResolutionSetting(Resolution type)
    {
        // This is a linear search of the three registered resolutions; None or any unregistered
        // value returns null.
        foreach( ResolutionSetting set in _resolutionSettingList )
		{
			if( set._type == type )
			{
				return set;
			}
        }
        
        return null;
    }
    
    // 該当するカメラへレンダーテクスチャをセット
    void SetRenderTextureToCamera(TypeLabel type, RenderTexture rt)
    {
        // Passing null detaches the texture from the cameras. The BOSS, FLOOR and MAZE cases act
        // only in three-texture mode, and the BLOOM case acts only in one-texture mode, so one
        // scheme owns the offscreen cameras.
        switch(type)
        {
        case TypeLabel.BOSS:
            if(!USE_ONE_TEXTURE_FOR_BLOOM)
            {
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_BOSS).targetTexture = rt;
            }
            break;
        case TypeLabel.FLOOR:
            if(!USE_ONE_TEXTURE_FOR_BLOOM)
            {
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR).targetTexture = rt;
            }
            break;
        case TypeLabel.MAZE:
            if(!USE_ONE_TEXTURE_FOR_BLOOM)
            {
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_MAZE).targetTexture = rt;
            }
            break;
        case TypeLabel.BLOOM:
            if(USE_ONE_TEXTURE_FOR_BLOOM)
            {
                // In one-texture mode all three offscreen cameras render into the same bloom
                // texture.
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_BOSS).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OFFSCREEN_MAZE).targetTexture = rt;
            }
            break;
        case TypeLabel.OPTION_MENU:
            SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OPTION_MENU_EFFECT).targetTexture = rt;
            break;
        case TypeLabel.MAIN_GAME_LOW_RESO:
            // The game cameras are redirected to textures only in RenderTextureMode; otherwise
            // they keep rendering as before.
            if (SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
            {
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.BG).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.TUNNEL).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.MAZE).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA).targetTexture = rt;
            }
            break;
        case TypeLabel.MAIN_GAME:
            if (SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
            {
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.RESULT).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.UI).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.UI_3D).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.GAME_TOP).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.UI_EFFECT).targetTexture = rt;
                SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.FRONT_UI).targetTexture = rt;
                // SetRawImageObject must have been called before MAIN_GAME is created in
                // RenderTextureMode, because the image field is dereferenced here.
                _mainRTRawImage.texture = rt;
            }
            break;
        }
    }
    
    // メインゲーム用Rawimageをセット
    public void SetRawImageObject(RawImage rawImage)
    {
        _mainRTRawImage = rawImage;
    }

    // 解像度情報の文字列（常にnullを返す）
    public string GetResolutionInfo()
    {
        return null;
    }
	
	/// <summary>
	/// The order matters: the list must be filled before the 1080p lookup, and _resolution must be
	/// set before the settings are built. No textures are allocated until Create runs.
	/// </summary>
	void Awake()
	{
		// RenderTextureの解像度を初期化
		_resolutionSettingList.Add( new ResolutionSetting( Resolution.p1080, 1920, 1080 ) );
		_resolutionSettingList.Add( new ResolutionSetting( Resolution.p900 , 1600,  900 ) );
		_resolutionSettingList.Add( new ResolutionSetting( Resolution.p720 , 1280,  720 ) );

		// RenderTextureの解像度の初期値は1080
		_resolution = GetResolutionSetting( Resolution.p1080 );
		
        // サイズなどを決定する
        RefleshRenderTextureSetting();
	}
	
	void Update()
	{
        // RenderTextureの解像度を動的に変えるため
		// リクエストが来た場合の処理
		if( _resolutionRequest != Resolution.None )
		{
		    // 解像度変更
		    if(_resolution._type != _resolutionRequest)
		    {
			    // 現在の解像度
			    _resolution = GetResolutionSetting( _resolutionRequest );

                // 設定リストをリフレッシュ
                RefleshRenderTextureSetting();
                
                // 再生成
                Create();
            }
            
            // The request is cleared even when it equals the current resolution, so a repeated
            // request causes no rebuild.
            _resolutionRequest = Resolution.None;
        }

        // 各レンダーテクスチャが破棄されていないかチェック
        foreach(int i in Enumerable.Range(0,(int)TypeLabel.NUM) )
        {
            // When the re-creater reports true for a slot, that slot's cameras and image are
            // reattached.
            if(RenderTextureReCreater.CheckAndReCreate(_rtList[i]))
            {
                SetRenderTextureToCamera((TypeLabel)i,_rtList[i]);
            }
        }
	}
	
	/// <summary>
	/// Slots skipped here stay null. Calling this again rebuilds only the slots whose settings
	/// differ from their existing texture.
	/// </summary>
	public void Create()
	{
        // Boss・床・迷路それぞれのレンダーテクスチャ
        if(!USE_ONE_TEXTURE_FOR_BLOOM)
        {
		    CreateRenderTexture( _rtSetting[(int)TypeLabel.BOSS ] );
		    CreateRenderTexture( _rtSetting[(int)TypeLabel.FLOOR] );
		    CreateRenderTexture( _rtSetting[(int)TypeLabel.MAZE ] );
        }
        
        // 発光用とオプションメニュー用のレンダーテクスチャ
        CreateRenderTexture( _rtSetting[(int)TypeLabel.BLOOM] );
        CreateRenderTexture( _rtSetting[(int)TypeLabel.OPTION_MENU] );

        // Framework.RenderTextureMode が trueの場合のみメインゲーム用を作成
        if (SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
        {
            // These two slots are created only in RenderTextureMode, so GetRenderTexture returns
            // null for them otherwise; PostEffect relies on that null.
            CreateRenderTexture(_rtSetting[(int)TypeLabel.MAIN_GAME_LOW_RESO]);
            CreateRenderTexture(_rtSetting[(int)TypeLabel.MAIN_GAME]);
        }
	}
    
   /// 設定リストをリフレッシュ
    void RefleshRenderTextureSetting()
    {
        // Every slot is rebuilt, including those that Create skips in the current mode.
        foreach(int i in Enumerable.Range(0,(int)TypeLabel.NUM) )
        {
            switch((TypeLabel)i)
            {
            case TypeLabel.OPTION_MENU:
                // The option menu always uses a fixed 256x256 texture with no depth buffer,
                // whatever the resolution.
                _rtSetting[i] = new RenderTextureSetting( TypeLabel.OPTION_MENU, 256, 256 , 0 , RenderTextureFormat.ARGB32 , 1);
                break;
            case TypeLabel.MAIN_GAME:
                _rtSetting[i] = new RenderTextureSetting( TypeLabel.MAIN_GAME,
                                                          PCE2.Define.RenderConstants.SCREEN_WIDTH,
                                                          PCE2.Define.RenderConstants.SCREEN_HEIGHT,
                                                          24,
                                                          RenderTextureFormat.ARGB32,
                                                          1);
                break;
            default:
                // The remaining slots follow the chosen resolution; with p900, for example, each
                // becomes 1600x900 with a 24-bit depth buffer.
                _rtSetting[i] = new RenderTextureSetting( (TypeLabel)i, _resolution._width, _resolution._height , 24 , RenderTextureFormat.ARGB32 , 1);
                break;
            }
        }
    }


	/// <summary>
	/// An existing texture is reused when its size, depth, format and anti-aliasing all match.
	/// Otherwise a new texture is made, the old one is detached and released, and the new one is
	/// stored and attached.
	/// </summary>
	void CreateRenderTexture( TypeLabel type, int width, int height, int depth, RenderTextureFormat format, int antiAliasing )
	{
        //変更がなければ作り直さない
        if(_rtList[(int)type] != null)
        {
            RenderTexture tmpRt = _rtList[(int)type];
            if(tmpRt.width == width && tmpRt.height == height && 
               tmpRt.depth == depth && tmpRt.format == format &&
               tmpRt.antiAliasing == antiAliasing)
            {
                return;
            }
        }
        
        //解像度変更があるので再度作り直す
        RenderTexture rt = new RenderTexture(width,height,depth,format);
        // Anti-aliasing is set before Create, while the texture is not yet allocated.
        rt.antiAliasing  = antiAliasing;
        
        //名前をつけておいてメモリ使用量チェック時に
        //大元の参照がどれかわかるようにする
        //ウインドウ->プロファイラ->メモリ->スナップショットを取るで調べられます
        rt.name = type.ToString();

        // The new texture is allocated before the old one is released.
        rt.Create();
        
        //前のレンダーテクスチャの破棄
        if(_rtList[(int)type] !=  null && 
           _rtList[(int)type].IsCreated())
        {
            //破棄する前にカメラにセットされているレンダーテクスチャを
            //解除してからにしよう
            SetRenderTextureToCamera(type,null);

            // The old texture is released only after cameras and the image have been detached from
            // it.
            _rtList[(int)type].Release();
        }

        _rtList[(int)type] = rt;
        
        
        //新しく作ったレンダーテクスチャを該当するカメラにセット
        SetRenderTextureToCamera(type,rt);
    }
    
    
    // RenderTextureSetting から RenderTextureを作る
    void CreateRenderTexture(RenderTextureSetting setting)
    {
        CreateRenderTexture(setting._type , setting._width, setting._height, setting._depth, setting._format, setting._antiAliasing);
    }

	
	// 解像度　リクエスト
	public void RequestReslolution( Resolution resolution )
	{
        // Outside RenderTextureMode, requests are ignored and the resolution stays at its Awake
        // value.
        if(!SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
        {
            return;
        }

		// Later calls overwrite the queue, so only the last request before ApplyResolutionRequest
		// takes effect.
		_resolutionRequestQueue = resolution;
	}
	
    // 解像度ダウン
	public void RequestReslolutionDown()
	{
        if(!SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
        {
            return;
        }

		// This steps down one level from the applied resolution, not the queued one, so two calls
		// before applying both queue p900. At p720 nothing is queued.
		if( _resolution._type == Resolution.p1080 )
		{
			_resolutionRequestQueue = Resolution.p900;
		}
		else if( _resolution._type == Resolution.p900 )
		{
			_resolutionRequestQueue = Resolution.p720;
		}
    }
    
    // 解像度変更リクエストを処理してあげる
    public void ApplyResolutionRequest()
    {
        // Update acts on the moved request on its next call; an empty queue leaves the pending
        // request and the timers untouched.
        if(_resolutionRequestQueue != Resolution.None)
        {
			_resolutionRequest = _resolutionRequestQueue;
			_resolutionRequestQueue = Resolution.None;

            //解像度が変わるのでタイマーを再設定
            Singleton<GlobalTimer>.Instance.ResetWideFpsCounter();
            Singleton<GlobalTimer>.Instance.SetWideFPSCoolDown(); // クールタイムを戻します
		}
    }
	
}
