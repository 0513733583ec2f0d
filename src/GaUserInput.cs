/*
 * Turns raw GaVController button and analog state into per-function bit masks for game code. Each
 * update, UpdateKeyData clears the last values and merges every mapped controller slot into
 * _digital and _aAnalog through GaUIControllerInfo. ProcessKeyData then compares the result with
 * the previous level to derive trigger, release and repeat masks. Functions must be mapped with
 * MapDigitalKey or MapAnalogKey before updates. Reverse and sign options for an analog function
 * last only if set after MapAnalogKey, which clears them. GaUserInputStatic holds the controller
 * array shared by every instance, plus the OK and CANCEL button overrides.
 */
using System;

/// <summary>
/// キーボード、マウス、ボタン値を、「機能」単位に管理するシステム
/// </summary>
public class GaUserInput<Tfunclabel>
{
	// ------------------------------------------------------------
	// リピートパラメータ
	// ------------------------------------------------------------
	/// 各フラグ
	private enum RepeatConfigLabel
	{
		/// <summary>
		/// This flag is set when a function is first pressed and cleared when its first repeat
		/// fires; while it is set, acceleration is not applied.
		/// </summary>
		REPEAT_CONFIG_FirstRepeat = 0x00000001,         // 初回リピートフラグ（最初の処理のときのみON　あと自動でOFFになる）
		/// <summary>
		/// Read only once FirstRepeat is clear, so acceleration starts after the first repeat has
		/// fired.
		/// </summary>
		REPEAT_CONFIG_AccelEnable = 0x00000002,         // [InOnly]加速有効フラグ

		REPEAT_CONFIG_LABEL_NUM,

		REPEAT_CONFIG_END = int.MaxValue
	};

    /// <summary>
    /// リピートパラメータ
    /// </summary>
    public struct GaRepeatParam
    {
        public uint _repeatConfigBits;	// 各フラグ（定数定義にあるものでbit演算する）

        /// <summary>
        /// Seconds added up toward the next repeat, including any acceleration; reset on each
        /// repeat and on release.
        /// </summary>
        public float _repeatCountSec;	// [Out]カウント
        /// <summary>
        /// The threshold for _repeatCountSec: _repeatStartSec until the first repeat, then
        /// _repeatIntervalSec.
        /// </summary>
        public float _repeatNextSec;	// [Out]次回リピート時間
        /// <summary>
        /// Extra seconds added to the count each update in accelerated mode, capped at
        /// _repeatAcceleMax times the update's timeSec.
        /// </summary>
        public float _repeatAccele;	// [Out]加速度格納
    }

	// ------------------------------------------------------------
	// 情報
	// ------------------------------------------------------------
    // ボタンID  物理デバイスごとに確保
    public GaUIControllerInfo[] _aControllerInfo = null;

	// 情報格納先
	protected uint _digital;	// 現在値
	/// <summary>
	/// ClearDigital captures this at the start of each update; trigger and release are computed
	/// against it.
	/// </summary>
	protected uint _before;	// 前回値
	/// <summary>
	/// ClearUpdate sets this so that the next ClearDigital keeps the level from before the clear
	/// instead of the cleared zero.
	/// </summary>
	private bool _keepBefore;	// 次回更新時に前回値を保持する
	protected uint _trig;		// トリガー値
	protected uint _release;	// リリース値
	protected uint _repeat;	// リピート値
	/// <summary>
	/// Indexed by function number; zeroed at the start of each update and refilled only for
	/// analog-mapped functions.
	/// </summary>
	public float[] _aAnalog;			// アナログ

	public float _repeatStartSec;		// リピート開始時間
	public float _repeatIntervalSec;	// リピート感覚
	public float _repeatAcceleRate;	// 加速度
	public float _repeatAcceleMax;		// 最大加速度

	public GaRepeatParam[] _aRepeatParam;

	// ------------------------------------------------------------
	// 機能
	// ------------------------------------------------------------
	public uint[] _aCombinationFirstKeyBit = null;       // 入力のされやすいキー
	public uint[] _aCombinationExecludeKeyBit = null;   // 入力のされにくい（または除外したい）キー
	
	/// <summary>
	/// Equals 1/60 s and is the default timeSec for UpdateKeyData.
	/// </summary>
	private const float DEFAULT_1FRAME_TIME = 0.016666668f;         // デフォルトの１フレーム（コントローラーの読み込み速度によって内容が変わる）

	private const float DEFAULT_REPEAT_START = 0.5f;                // リピート開始時間
	/// <summary>
	/// At 60 updates per second, the 0.5 s start is about 30 updates before the first repeat, and
	/// 0.0833 s is about 5 updates between later ones.
	/// </summary>
	private const float DEFAULT_REPEAT_INTERVAL = 0.083333336f;     // リピート間隔
	private const float DEFAULT_REPEAT_ACCELE_MAX = 1f;             // 最大加速度
	private const float DEFAULT_REPEAT_ACCELE_RATE = 0.0625f;       // 加速度

	// ------------------------------------------------------------
	// 状態
	// ------------------------------------------------------------
	public int _lastFunction;			// 最後に割り振られた機能
	/// <summary>
	/// When false, UpdateKeyData still clears every value but does no mapping or processing, so
	/// every query reads 0.
	/// </summary>
	public bool _enable;				// 可能・不可能
	
	/// コンストラクタ
    public GaUserInput()
    {
        Init();
    }

	/// デストラクタ
	~GaUserInput()
	{
	}

	public GaUIControllerInfo GetControllerInfo(uint index)
	{
		// index is unsigned, so no negative value reaches here; anything at or beyond the array
		// length returns null.
		if (index < this._aControllerInfo.Length)
		{
			return _aControllerInfo[index];
		}
		return null;
	}

	/// 【ゲームユーザー向け】レベル値取得
	public uint GetLevel()
	{
		return _digital;
	}

	/// 【ゲームユーザー向け】トリガー値取得
	public uint GetTrig()
	{
		return _trig;
	}

	/// 【ゲームユーザー向け】リリース値取得
	public uint GetRelease()
	{
		return _release;
	}

	/// 【ゲームユーザー向け】リピート値取得
	public uint GetRepeat()
	{
		return _repeat;
	}

	/// 【ゲームユーザー向け】レベル値取得
	public uint GetLevel(Tfunclabel func_no)
	{
		// Converts the label to its bit, so function 3 gives mask 8; the result is that bit or 0,
		// not a bool.
		uint key = GetLevel() & (uint)(1<<Convert.ToInt32(func_no));
		return key;
	}

	/// 【ゲームユーザー向け】トリガー値取得
	public uint GetTrig(Tfunclabel func_no)
	{
		uint key = GetTrig() & (uint)(1<<Convert.ToInt32(func_no));
		return key;
	}

	/// 【ゲームユーザー向け】リリース値取得
	public uint GetRelease(Tfunclabel func_no)
	{
		uint key = GetRelease() & (uint)(1<<Convert.ToInt32(func_no));
		return key;
	}

	/// 【ゲームユーザー向け】リピート値取得
	public uint GetRepeat(Tfunclabel func_no)
	{
		uint key = GetRepeat() & (uint)(1<<Convert.ToInt32(func_no));
		return key;
	}

	/// 【ゲームユーザー向け】レベル値取得
	public bool IsLevel(Tfunclabel func_no)
	{
		return GetLevel(func_no) == 0 ? false : true;
	}

	/// 【ゲームユーザー向け】トリガー値取得
	public bool IsTrig(Tfunclabel func_no)
	{
		return GetTrig(func_no) == 0 ? false : true;
	}

	/// 【ゲームユーザー向け】リリース値取得
	public bool IsRelease(Tfunclabel func_no)
	{
		return GetRelease(func_no) == 0 ? false : true;
	}

	/// 【ゲームユーザー向け】リピート値取得
	public bool IsRepeat(Tfunclabel func_no)
	{
		return GetRepeat(func_no) == 0 ? false : true;
	}

	/** @brief  統合ビット作成
		このヘッダ機能よりあとに文を追加して下さい。
		なお、今後作業でビット位置は変わる可能性があります。

		1ビットのみ：
		GetTrigOR(FUNC_ON);

		複数ビット：
		GetLevelOR(FUNC_RA,FUNC_RB);
	*/
	private int MakeBits(params int[] list)
	{
		int result = 0;
		for (int n = 0; n < list.Length; n++)
		{
			int pos = list[n];
			// For example, list {0, 2} gives 0b101 = 5.
			int bits = 1 << pos;	// ビット位置をビットに変換
			result |= bits;
		}
		return result;
	}

	/** @brief  指定ビット数と、現在のビットパターンが一致した際にON状態を返す
		@param      ビット列
	*/
	public uint GetLevelAND(params int[] list)
	{
		// Requires an exact match: with level 0b111 and list {0, 2} the result is 0, because
		// another function is also active.
		uint bits = (uint)MakeBits(list);
		uint in_bits = GetLevel();
		// 完全一致のみ
		if (in_bits == bits)
		{
			return 1;
		}
		return 0;
	}

	/** @brief  指定ビット数と、現在のビットパターンが一致した際にON状態を返す（完全一致しなくても入力があればONにする）
		@param      ビット列
	*/
	public uint GetLevelOR(params int[] list)
	{
		uint bits = (uint)MakeBits(list);
		uint in_bits = GetLevel();
		// With level 0b011 and list {0, 2} this returns 0b001.
		return (in_bits & bits);	// 完全一致しなくても入力があれば
	}

	/** @brief  指定ビット数と、現在のビットパターンが一致した際にON状態を返す（完全一致しなくても入力があればONにする）
		@param      ビット列
	*/
	public uint GetTrigOR(params int[] list)
	{
		uint bits = (uint)MakeBits(list);
		uint in_bits = GetTrig();
		return (in_bits & bits);	// 完全一致しなくても入力があれば
	}

	/// トリガー値セット
	public void SetTrig(Tfunclabel func_no)
	{
		// OR-ed into the current trigger mask; the next UpdateKeyData clears it again.
		_trig |= (uint)(1 << Convert.ToInt32(func_no));
	}

    /// アナログ値取得
    public float GetAnalog(Tfunclabel func_no)
    {
        // Returns this update's value for the function, already dead-zoned, scaled, clipped to ±1
        // and negated if reversed.
        return _aAnalog[Convert.ToInt32(func_no)];
    }

    /// [OutOnly]を指定した機能のみ、値をマイナスにして返す機能を有効にする
    /// @remarks    [OutOnly]指定する機能に対してのみ、呼び出してください。
    public void EnableAnalogReverse(int funcNo,int controller)
    {
		GaUIControllerInfo info = this._aControllerInfo[controller];
		// MapAnalogKey clears this bit, so call this after mapping the function.
		info._analogReverseBit |= (uint)(1 << funcNo);
    }
    /// [OutOnly]を指定した機能のみ、値をマイナスにして返す機能を無効にする
    /// @remarks    [OutOnly]指定する機能に対してのみ、呼び出してください。
	public void DisableAnalogReverse(int funcNo, int controller = 0)
    {
		GaUIControllerInfo info = this._aControllerInfo[controller];
		info._analogReverseBit &= ~(uint)(1 << funcNo);
	}

    /// 制限値の変更
    public void SetLowerThreshold(uint btnBit, float lowerThreshold, int controller)
    {
		GaUIControllerInfo info = this._aControllerInfo[controller];
        int pos = GaInputUtil.ConvertBitToPos(btnBit);
        // Sets the threshold on the button's entry, which every function mapped to that button on
        // this controller shares; btnBit must have exactly one bit set.
        info._aAnalogInfo[pos].SetLowerThreshold(lowerThreshold);
    }
    
    /// 正値を代入する
    public void EnableAnalogPositive(Tfunclabel funcNo, int controller)
    {
        GaUIControllerInfo info = this._aControllerInfo[controller];
        uint bit_funcNo = (uint)(1 << Convert.ToInt32(funcNo));
        info._analogSelectBit |= bit_funcNo;
        // Makes SetAnalogBtnToFunc zero negative raw values for this function before scaling.
        // MapAnalogKey clears the select bit, so call this after mapping.
        info._analogPositiveNumberBit |= bit_funcNo;
    }

    /// 負値を代入する
    public void EnableAnalogNegative(Tfunclabel funcNo, int controller)
    {
        GaUIControllerInfo info = this._aControllerInfo[controller];
        uint bit_funcNo = (uint)(1 << Convert.ToInt32(funcNo));
        info._analogSelectBit |= bit_funcNo;
        // Setting the select bit while clearing the positive bit keeps only values at or below 0.
        info._analogPositiveNumberBit &= ~bit_funcNo;
    }

    /// 同時押用キー追加
    public void SetCombinationFirstKey(int funcNo, uint btnBit, int controller)
    {
        GaUIControllerInfo info = this._aControllerInfo[controller];

        // OR-ed, so repeated calls add required buttons rather than replace them; only
        // ClearFunctionMap or Init resets them.
        info._aCombinationFirstKey[funcNo] |= btnBit;
    }

    /// 押されたら無効になるキーの追加
    private void SetCombinationExecludeKey(int funcNo, uint btnBit, int controller)
    {
        GaUIControllerInfo info = this._aControllerInfo[controller];

        info._aCombinationExecludeKey[funcNo] |= btnBit;
    }

    /// コントローラー情報を取得
    public static GaVController GetController(int n)
    {
        return GaUserInputStatic.GetController(n);
    }

	/// コントローラーのバイブレーションをセット
	public void SetUseVibration(bool uv, int controller)
    {
        // -1 targets every slot marked in use; an index at or above GAUI_CONTROLLER_MAX is
        // ignored.
        if (controller == -1)
        {
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; ++i)
            {
                GaUIControllerInfo info = this._aControllerInfo[i];
                if (info._using == false)
                {
                    continue;
                }
                // Goes through the shared static controller array, so the flag applies to that
                // slot for every GaUserInput instance.
                GaUserInput<int>.GetController(i).SetUseVibration(uv);
            }
        }
        else if (controller < GaInputUtil.GAUI_CONTROLLER_MAX)
        {
            GaUIControllerInfo info = this._aControllerInfo[controller];
            if(info._using)
            {
                GaUserInput<int>.GetController(controller).SetUseVibration(uv);
            }
        }
    }

	/// コントローラーのバイブレーションパラメータをセット
	private void SetVibration(float m0p, float m1p, int controller)
    {
        if (controller == -1)
        {
            for (int i = 0; i < GaInputUtil.GAUI_CONTROLLER_MAX; ++i)
            {
                GaUIControllerInfo info = this._aControllerInfo[i];
                if (info._using == false)
                {
                    continue;
                }
                // SetVibrationParam stores the powers only when that slot's vibration flag is on,
                // and otherwise stops it.
                GaUserInput<int>.GetController(i).SetVibrationParam(m0p, m1p);
            }
        }
        else if (controller < GaInputUtil.GAUI_CONTROLLER_MAX)
        {
            GaUIControllerInfo info = this._aControllerInfo[controller];
            if (info._using)
            {
                GaUserInput<int>.GetController(controller).SetVibrationParam(m0p, m1p);
            }
        }
    }

    // ------------------------------------------------------------
    // 機能
    // ------------------------------------------------------------
	/// 最後に登録された機能取得
	public int GetLastFunction()
	{
		// Holds the highest function number mapped so far, not the most recent one.
		return _lastFunction;
	}

	/** @brief  リピート開始時間設定
	@param[in] startSec リピート開始時間（秒数で設定）
	*/
	public void SetRepeatStartSec(float startSec)
	{
		_repeatStartSec = startSec;
	}

	/** @brief  リピートインターバル時間設定
	@param[in] intervalSec リピートインターバル時間（秒数で設定）
	*/
	public void SetRepeatIntervalSec(float intervalSec)
	{
		_repeatIntervalSec = intervalSec;
	}

	/** @brief  リピート有効化（加速つき）
	@param[in] funcNo 設定先の機能番号
	@param[in] flag 指定フラグ
	$remarks GetRepeat() で方向キー入力を持つ機能の加速を有効にすることができます。

	ボタンカーソルの移動などコントローラーの入力が変わらないものを対象とし、設定すると
	良いと思います。（キャラの移動では不可）
	*/
	public void SetRepeatAccele(int funcNo, bool flag)
	{
		if (flag)
		{
			_aRepeatParam[funcNo]._repeatConfigBits |= (uint)RepeatConfigLabel.REPEAT_CONFIG_AccelEnable;
		}
		else
		{
			_aRepeatParam[funcNo]._repeatConfigBits &= ~(uint)RepeatConfigLabel.REPEAT_CONFIG_AccelEnable;
		}
	}

	/** @brief  リピート有効化（加速つき）
	@param[in] flag 指定フラグ
	@param[in] list 設定先の機能番号
	$remarks GetRepeat() で方向キー入力を持つ機能の加速を有効にすることができます。

	ボタンカーソルの移動などコントローラーの入力が変わらないものを対象とし、設定すると
	良いと思います。（キャラの移動では不可）
	*/
	public void SetRepeatAccele(bool flag, params int[] list)
	{
		// 機能番号の上限以上の数値が入っていたら終了する
		for (int n = list[0], i = 0; n < GaInputUtil.GAUI_FUNCTION_MAX && i < list.Length; i++)
		{
			n = list[i];

			if (flag)
			{
				this._aRepeatParam[n]._repeatConfigBits |= (uint)RepeatConfigLabel.REPEAT_CONFIG_AccelEnable;
			}
			else
			{
				int MaskBitANDAccelEnableBit = ~(int)RepeatConfigLabel.REPEAT_CONFIG_AccelEnable;
                this._aRepeatParam[n]._repeatConfigBits &= (uint)MaskBitANDAccelEnableBit;
			}
		}
	}

	/** @brief  リピート加速の最大加速度を設定
	@param[in] acceleMax 最大加速度
	*/
	public void SetRepeatAcceleMax(float acceleMax)
    {
        _repeatAcceleMax = acceleMax;
    }

	/** @brief  リピート加速の加速度を設定
	@param[in] acceleRate 加速度
	*/
	public void SetRepeatAcceleRate(float acceleRate)
    {
        _repeatAcceleRate = acceleRate;
    }

	// 初期化
	public void Init()
	{
		// Replaces every controller info object, so any earlier mappings are lost; the constructor
		// calls this.
		_aControllerInfo = new GaUIControllerInfo[GaInputUtil.GAUI_CONTROLLER_MAX];
		
        // コントローラー情報の初期化
        for (int i = 0; i < _aControllerInfo.Length; i++)
		{
			_aControllerInfo[i] = new GaUIControllerInfo();
			_aControllerInfo[i].Init();
		}

		_aAnalog = new float[GaInputUtil.GAUI_FUNCTION_MAX];
		ClearAnalog();

		_aRepeatParam = new GaRepeatParam[GaInputUtil.GAUI_FUNCTION_MAX];
		for (int n = 0; n < _aRepeatParam.Length; ++n)
		{
			_aRepeatParam[n] = new GaRepeatParam();
		}

		_aCombinationFirstKeyBit = new uint[GaInputUtil.GAUI_FUNCTION_MAX];
		_aCombinationExecludeKeyBit = new uint[GaInputUtil.GAUI_FUNCTION_MAX];

		_digital = 0;
		_before = 0;
		_trig = 0;
		_release = 0;
		_repeat = 0;

		_repeatStartSec = DEFAULT_REPEAT_START;
		_repeatIntervalSec = DEFAULT_REPEAT_INTERVAL;
		_repeatAcceleRate = DEFAULT_REPEAT_ACCELE_RATE;
		_repeatAcceleMax = DEFAULT_REPEAT_ACCELE_MAX;

		for (int n = 0; n < GaInputUtil.GAUI_FUNCTION_MAX; ++n)
		{
			// Each function starts with FirstRepeat set and its next repeat at the start delay,
			// the same state a release leaves.
			_aRepeatParam[n]._repeatConfigBits = (uint)RepeatConfigLabel.REPEAT_CONFIG_FirstRepeat;

			_aRepeatParam[n]._repeatCountSec = 0;
			_aRepeatParam[n]._repeatNextSec = _repeatStartSec;
			_aRepeatParam[n]._repeatAccele = 0;

			_aCombinationFirstKeyBit[n] = 0;
			_aCombinationExecludeKeyBit[n] = 0;
		}
		
		_lastFunction = 0;

		_enable = true;
	}

	/// 接続コントローラーの情報取得
	public bool IsExistController(int no = -1)
	{
		// 上限以上はコントローラーではない
		if (no >= GaInputUtil.GAUI_CONTROLLER_MAX)
		{
			return false;
		}

		// ピンポイントで指定したコントローラー
		if (no >= 0)
		{
			GaUIControllerInfo info = this._aControllerInfo[no];
			// A specific slot counts only if it is mapped and its controller reports itself
			// present. The default -1 returns true if any mapped slot is present.
			if (info._using && GaUserInput<int>.GetController(no).IsExistController())
			{
				return true;
			}
			return false;
		}

		// 全コントローラーから実存しているものを決める
		for (int n = 0; n < GaInputUtil.GAUI_CONTROLLER_MAX; ++n)
		{
			GaUIControllerInfo info = this._aControllerInfo[n];
			if (info._using == false)
			{
				continue;
			}
			if (GaUserInput<int>.GetController(n).IsExistController())
			{
				return true;
			}
		}
		return false;
	}

	/// デジタル値の消去
	private void ClearDigital()
	{
		if (!_keepBefore)
		{
			// Skipped once after ClearUpdate so that the level saved there carries into the next
			// update.
			_before = GetLevel();	// 一連の処理の使用前に取得する
		}
		_keepBefore = false;
		_digital = 0;
		_trig = 0;
		_release = 0;
		_repeat = 0;
	}

	/// アナログ値の消去
	private void ClearAnalog()
	{
		// アナログは使用前に毎回デフォルトで0になっている
		for (int n = 0; n < GaInputUtil.GAUI_FUNCTION_MAX; ++n)
		{
			_aAnalog[n] = 0;
		}
	}

	/// バイブレーション停止
	public void StopVibration()
	{
		for (int n = 0; n < GaInputUtil.GAUI_CONTROLLER_MAX; ++n)
		{
			GaUIControllerInfo info = this._aControllerInfo[n];
			if (info._using == false)
			{
				continue;
			}
			GaUserInput<int>.GetController(n).StopVibration();
		}
	}

	/// 取得している値を処理する
	protected void ProcessKeyData(float timeSec)
	{
		// トリガー、リリースは１回きり
		_trig = ~_before & _digital;
		// For example, _before 0b0110 and _digital 0b0011 give trig 0b0001 and release 0b0100.
		_release = _before & ~_digital;

		// 最初は押下時のものになる
		_repeat = _trig;
        
		// Repeat starts as a copy of trig, so a press reports one repeat at once; later repeats
		// come from the timing in this loop.
		uint bits = 1;
		for (int i = 0; i < GaInputUtil.GAUI_FUNCTION_MAX; ++i, bits <<= 1)
		{
			// 押されているかどうか
            if ((bits & _digital) != 0)
			{
				if ((bits & _trig) != 0)
				{
					_aRepeatParam[i]._repeatConfigBits |= (uint)RepeatConfigLabel.REPEAT_CONFIG_FirstRepeat;
				}

				// On the press update the count is 0 and the threshold is _repeatStartSec, so
				// nothing fires here. At 60 updates per second the count reaches 0.5 s about 30
				// updates later.
				if (_aRepeatParam[i]._repeatCountSec >= _aRepeatParam[i]._repeatNextSec)
				{
					_repeat |= bits;

					// After each repeat the gap falls to the interval, about 5 updates at the
					// defaults.
					_aRepeatParam[i]._repeatNextSec = _repeatIntervalSec;
					_aRepeatParam[i]._repeatCountSec = 0;

					// Repeat 有効時に限り初回フラグはOFFになる（押下したときは必ず１回リピートフラグは立つ）
					if ((_aRepeatParam[i]._repeatConfigBits & (uint)RepeatConfigLabel.REPEAT_CONFIG_FirstRepeat) != 0)
					{
						int firstRepeatBit = ~(int)RepeatConfigLabel.REPEAT_CONFIG_FirstRepeat;
                        _aRepeatParam[i]._repeatConfigBits &= (uint)firstRepeatBit;	// パフォーマンス重視
					}
				}

				// カウント加算
				float count_sec = timeSec;
				// With the defaults, acceleration rises by about 0.00104 s per update and caps at
				// one frame time (0.0167 s) after 16 updates. The count then grows twice as fast,
				// and repeats come roughly every 3 updates instead of 5.
				if ((0 == (_aRepeatParam[i]._repeatConfigBits & (uint)RepeatConfigLabel.REPEAT_CONFIG_FirstRepeat)) &&
					(0 != (_aRepeatParam[i]._repeatConfigBits & (uint)RepeatConfigLabel.REPEAT_CONFIG_AccelEnable)))
				{
					// 加速モードの場合、加速値を変更する
					float accele_max = _repeatAcceleMax * timeSec;    // 加速最大
					
					if (_aRepeatParam[i]._repeatAccele < accele_max)
					{
						// 最大値を超えていない場合は加速させる
						_aRepeatParam[i]._repeatAccele += timeSec * _repeatAcceleRate;

						// 最大値を超えた場合、最大値を格納する
						if (_aRepeatParam[i]._repeatAccele > accele_max)
						{
							_aRepeatParam[i]._repeatAccele = accele_max;
						}
					}

					// 加速値を加算する
					count_sec += _aRepeatParam[i]._repeatAccele;
				}
				_aRepeatParam[i]._repeatCountSec += count_sec;
			}
			else
			{
				// Releasing restores the start delay and drops acceleration, so the next press
				// waits the full start time again.
				_aRepeatParam[i]._repeatCountSec = 0;
				_aRepeatParam[i]._repeatNextSec = _repeatStartSec;
				_aRepeatParam[i]._repeatAccele = 0;
			}
		}

	}

	/// 現在の入力値を格納する
	public void UpdateKeyData(float timeSec = DEFAULT_1FRAME_TIME)
	{
		ClearAnalog();	// アナログは事前に消さないとダメ
		ClearDigital();	// アナログを格納してから処理する必要がある（入力が一瞬消えるため）

		if (_enable)
		{
			for(int n=0;n<GaInputUtil.GAUI_CONTROLLER_MAX;++n)
			{
				// 未使用のものはスルー
				GaUIControllerInfo info = this._aControllerInfo[n];
				if (info._using == false)
				{
					continue;
				}

				// コントローラーのボタン情報を、「機能」単位に変換する
				GaVController g_cont = GaUserInputStatic.GetController(n);
				// Both calls OR into the same _digital. An analog function past its dead zone
				// therefore shows as held like a digital button, and several controllers combine
				// into one mask.
				info.SetDigitalBtnToFunc(ref g_cont, ref _digital);
                info.SetAnalogBtnToFunc(ref g_cont, ref _digital, _aAnalog, null, null);
			}

			// 得た情報の処理
			ProcessKeyData(timeSec);
		}
	}

	/// ------------機能割り当て---------------
	/// デジタルボタンの、機能割り当て設定
	/// @param[in] funcNo   機能番号
	/// @param[in] btnBit   ボタンビット
	public void MapDigitalKey(Tfunclabel funcNo, uint btnBit, int controller)
	{
		GaUIControllerInfo info = this._aControllerInfo[controller];

		// Function numbers of 32 or more are ignored, and the slot is marked in use only after
		// this check passes.
		int func_no = Convert.ToInt32(funcNo);
		// 機能番号の制限
		if (func_no >= GaInputUtil.GAUI_FUNCTION_MAX)
		{
			return;
		}
		
		info._using = true;

		// OR-ed, so one function can have several buttons.
		info._aFunction[func_no] |= btnBit;

		if (func_no > _lastFunction)
		{
			_lastFunction = func_no;// 最後につかった機能だけを持つ
		}
	}

	/// ------------機能割り当て---------------
	/// アナログボタンの、機能割り当て設定
	/// @param[in] funcNo   機能番号
	/// @param[in] btnBit   ボタンビット
	public void MapAnalogKey(Tfunclabel funcNo, uint btnBit, int controller)
	{
		GaUIControllerInfo info = this._aControllerInfo[controller];

		int func_no = Convert.ToInt32(funcNo);
        // 機能番号の制限
        if (func_no >= GaInputUtil.GAUI_FUNCTION_MAX)
        {
            return;
        }
        
		info._using = true;

		// 機能の割り当て
		info._aFunction[func_no] |= btnBit;

		// アナログ検査用のビットを立てる
		uint bit_func_no = (uint)(1 << func_no);

		// Marks the function as analog. Reverse and sign selection are reset, so a remapped
		// function gives plain values until they are enabled again.
		info._analogBit |= bit_func_no;
		info._analogReverseBit &= ~bit_func_no; // マイナスに格納しない
        info._analogSelectBit &= ~bit_func_no;  // チェックしないものとする
		
		if (func_no > _lastFunction)
		{
			_lastFunction = func_no;// 最後につかった機能だけを持つ
		}
	}

	/// 現在までのマップした機能を消去する
	public void ClearFunctionMap()
	{
		for (int n = 0; n < GaInputUtil.GAUI_CONTROLLER_MAX; ++n)
		{
			GaUIControllerInfo info = this._aControllerInfo[n];
			// Init clears every mapping and combination key on each slot but keeps the analog
			// thresholds.
			info.Init();
		}
		
		_lastFunction = 0;
	}

	/**	キー割当変更
		@param[in]	btnBit	変更後の有効ビット
	 */
	public static void SetKeyOK(uint btnBit)
	{
		// Stored in a static field, so the override is shared by every GaUserInput.
		GaUserInputStatic.SetKeyOK(btnBit);
	}
	/**	キー割当取得
		@param[in]	defaultBtn	未設定時のボタン
	 */
	public static uint GetKeyOK(uint defaultBtn)
	{
		return GaUserInputStatic.GetKeyOK(defaultBtn);
	}

	/**	キー割当変更
		@param[in]	btnBit	変更後の有効ビット
	 */
	public static void SetKeyCANCEL(uint btnBit)
	{
        GaUserInputStatic.SetKeyCANCEL(btnBit);
	}

	/**	キー割当取得
		@param[in]	defaultBtn	未設定時のボタン
	 */
	public static uint GetKeyCANCEL(uint defaultBtn)
	{
		return GaUserInputStatic.GetKeyCANCEL(defaultBtn);
	}

	/// 取得しているキー値を破棄（中身もクリア）
	public void ClearUpdate()
	{
		ClearAnalog();
		ClearDigital();
		// ClearDigital above saved the level into _before, and this flag stops the next update
		// from overwriting it. Buttons still held after ClearUpdate therefore produce no new
		// trigger.
		_keepBefore = true;
	}

	/// 取得しているキー値を破棄（中身もクリア）
	public void ForceClear()
	{
		ClearAnalog();
		ClearDigital();
		// The second call copies the now-zero level into _before, so any function still held
		// triggers again on the next update.
		ClearDigital();
	}

	/// 入力有効化
	public void Enable()
	{
		_enable = true;
	}

	/// 入力不可
	public void Disable()
	{
		_enable = false;
	}
};


/// 入力フラグ
public class GaUserInputStatic : Singleton<GaUserInputStatic>
{
	// ------------------------------------------------------------
	// 情報
	// ------------------------------------------------------------
	protected static uint _button_OK;
	protected static uint _button_CANCEL;

    public GaUserInputStatic()
    {
        // The static array is replaced on each construction; GetController reads whatever the
        // latest construction created.
        _aController = new GaVController[GaInputUtil.GAUI_CONTROLLER_MAX];
        for (int i = 0; _aController.Length > i; i++)
        {
            _aController[i] = new GaVController();
        }
    }

	// プレイヤー入力値格納先
	protected static GaVController[] _aController = null;

    ///	コントローラ情報を取得
    ///	@param[in] n  コントローラの番号(0-GAUI_CONTROLLER_MAX)
    public static GaVController GetController(int n)
	{
		// n must be from 0 to GAUI_CONTROLLER_MAX - 1.
		return _aController[n];
	}

	/**	キー割当変更
		@param[in]	btnBit	変更後の有効ビット
	 */
	public static void SetKeyOK(uint btnBit)
	{
		_button_OK = btnBit;
	}
	/**	キー割当取得
		@param[in]	defaultBtn	未設定時のボタン
	 */
	public static uint GetKeyOK(uint defaultBtn)
	{
		// 0 means no override, in which case defaultBtn is returned unchanged.
		if (_button_OK != 0) {
			defaultBtn = _button_OK;
		}
		return defaultBtn;
	}

	/**	キー割当変更
		@param[in]	btnBit	変更後の有効ビット
	 */
	public static void SetKeyCANCEL(uint btnBit)
	{
		_button_CANCEL = btnBit;
	}

	/**	キー割当取得
		@param[in]	defaultBtn	未設定時のボタン
	 */
	public static uint GetKeyCANCEL(uint defaultBtn)
	{
		if (_button_CANCEL != 0) {
			defaultBtn = _button_CANCEL;
		}
		return defaultBtn;
	}

	public static void ClearController()
	{
		for (int n = 0; n < GaInputUtil.GAUI_CONTROLLER_MAX; ++n)
		{
			// GaVController.SetDigital only ORs bits in, so each slot must be cleared before new
			// presses are written into it.
			_aController[n].Clear();
		}
	}
}
