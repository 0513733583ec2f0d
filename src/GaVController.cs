/// <summary>
/// コントローラー値と色々仲介してくれるクラス
/// </summary>
public class GaVController
{
    /// <summary>
    /// カテゴリー
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// 未割当
        /// </summary>
        CATEGORY_NONE,
        /// <summary>
        /// フライトスティック
        /// </summary>
        CATEGORY_FLIGHT_STICK,
        /// <summary>
        /// マウス
        /// </summary>
        CATEGORY_MOUSE,
        /// <summary>
        /// キーボード
        /// </summary>
        CATEGORY_KEYBOARD,
        /// <summary>
        /// スチームコントローラー
        /// </summary>
        CATEGORY_STEAM_CONTROLLER,
        /// <summary>
        /// カテゴリーの数
        /// </summary>
        CATEGORY_NUM,
    }

    /// <summary>
    /// バイブレーション停止、左、右、全てのどれを行うか
    /// </summary>
    public enum Vibration : int
    {
        GAUI_VIBRATION_ALL = 0,      // すべて
        GAUI_VIBRATION_LEFT,         // LEFT GA2010 互換性のため位置に注意
        GAUI_VIBRATION_RIGHT,        // RIGHT GA2010 互換性のため位置に注意
        GAUI_VIBRATION_NONE          // なし
    };

    /// <summary>
    /// ライトバー（DualShockのバーの色）を制御するタイプ
    /// </summary>
    public enum LightBarType
    {
        NONE = 0,
        DEFAULT,
        UNLOCK_ACHIEVEMTNT,
    }

	private Category _category;

	private uint _digital;
	private float[] _aAnalog;

	private float _motor0Power;
	private float _motor1Power;
	private bool _useVibration;
	private Vibration _updateVibration;
	private bool _existController;                  // コントローラーが存在すればTRUE

    /// <summary>
    /// Init and Clear leave the light-bar type unchanged.
    /// </summary>
    private LightBarType _lightBarType = LightBarType.DEFAULT;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GaVController()
    {
        // The array is indexed by button bit position and has 32 slots, one per bit of the uint
        // button mask.
        _aAnalog = new float[GaInputUtil.GAUI_BUTTON_MAX];
        Init();
    }

	/// デストラクタ
	~GaVController()
	{
	}

	/// ゲッター
	public Category GetCategory()
	{
		return _category;
	}

	/// セッター
	public void SetCategory(Category category)
	{
		_category = category;
	}

	/// ボタンが格納されているアナログ値取得
	/// @param[in] btnBit   ボタン
	public float GetAnalog(int btnBit)
	{
		int pos = GaInputUtil.ConvertBitToPos((uint)btnBit);
        return _aAnalog[pos];
	}

	/// アナログ値を格納する
	/// @param[in] btnBit   ボタン
	/// @param[in] v        値
	public void SetAnalog(uint btnBit, float v)
	{
		int pos = GaInputUtil.ConvertBitToPos(btnBit);
		_aAnalog[pos] = v;
	}

	/// デジタルボタンの格納値
	public uint GetDigital()
	{
		return _digital;
	}

	/// デジタルボタンに格納
	/// @param[in] btnBit   ボタン
	/// @param[in] v        値（0=false,0以外=true）
	public void SetDigital(uint btnBit, int v)
	{
		// This only sets bits; a zero value leaves the bit as it was, so ClearDigital must run
		// before each new fill.
		if (v != 0)
        {
            _digital |= btnBit;
        }
	}

	/// バイブレーションを使用するか
	public bool SetUseVibration(bool uv)
	{
		bool oldUv = _useVibration;
		_useVibration = uv;
		// Changing the flag in either direction stops the motors. The old flag is returned so
		// callers can restore it.
		if (oldUv != _useVibration)
		{
			StopVibration();
		}
		return oldUv;
	}

	/// バイブレーションパラメータを指定する
	/// @param[in] m0p Master Motor 0 Power
	/// @param[in] m1p Master Motor 1 Power
	public void SetVibrationParam(float m0p, float m1p)
	{
		// While vibration is off, new values are dropped and the motors stopped, so they are not
		// replayed when vibration is turned on again.
		if (_useVibration == false)
		{
			StopVibration();
		}
		else
		{
			_motor0Power = m0p;
			_motor1Power = m1p;
			_updateVibration = Vibration.GAUI_VIBRATION_ALL;
		}
	}

	/// バイブレーションパラメータを指定する
	/// @param[out] m0p Out Motor 0 Power
	/// @param[out] m1p Out Motor 1 Power
	/// @retval TRUE 実行OK
	/// @retval FALSE （パラメータに関しては0が返っていきます）実行NG
	public bool GetVibrationParam(out float m0p, out float m1p)
	{
		if (_useVibration == false)
		{
			m0p = 0;
			m1p = 0;
			return false;
		}
		// A controller that is stopped or never started also reads as false with zeros.
		if (_updateVibration == Vibration.GAUI_VIBRATION_NONE)
		{
			m0p = 0;
			m1p = 0;
			return false;
		}

		m0p = _motor0Power;
		m1p = _motor1Power;
		return true;
	}

	/// 接続コントローラーの情報を設定
	/// @var[in]    b   存在するならTRUE、存在しないならFALSEをセットしてください。
	public void SetExistController(bool b)
	{
		_existController = b;
	}

    /// <summary>
    /// DualShock4のLightBarを制御する
    /// </summary>
    /// <param name="type"></param>
    public void SetLightBarType(LightBarType type)
    {
        _lightBarType = type;
    }

    /// <summary>
    /// 制御されたい id を取得する
    /// </summary>
    /// <returns></returns>
    public LightBarType GetLightBarType()
    {
        return _lightBarType;
    }

    /// アナログ値を消去
	public void ClearAnalog()
	{
		for (int n = 0; n < GaInputUtil.GAUI_BUTTON_MAX; ++n)
		{
			_aAnalog[n] = 0;
		}
	}

	/// デジタル値を消去
	public void ClearDigital()
	{
		_digital = 0;
	}

	/// デジタル値アナログ値を消去
	public void Clear()
	{
		ClearAnalog();
		ClearDigital();
	}

	/**	初期化を行う */
	public void Init()
	{
		// Category, presence flag, vibration flag and light-bar type are not reset here.
		Clear();
		StopVibration();
	}

	/// バイブレーションを停止する
	public void StopVibration()
	{
		_motor0Power = 0;
		_motor1Power = 0;
		_updateVibration = Vibration.GAUI_VIBRATION_NONE;
	}

	/// コントローラーが存在するなら TRUE を返す
	public bool IsExistController()
	{
		return _existController;
	}

};
