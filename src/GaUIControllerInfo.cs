/// <summary>
/// コントローラ情報
/// </summary>
public class GaUIControllerInfo
{
	/// <summary>
	/// GaUserInput.MapDigitalKey and MapAnalogKey set this. GaUserInput skips slots where it is
	/// false when reading input, checking presence and driving vibration.
	/// </summary>
	public bool _using = false;

	/// <summary>
	/// Indexed by function number; each entry is the OR of the button bits mapped to that function.
	/// For example, mapping buttons 0x1 and 0x4 to function 3 leaves _aFunction[3] = 0x5.
	/// </summary>
	public uint[] _aFunction;                   // ボタンのマッピング格納用
	/// <summary>
	/// Holds one bit per function number; a set bit makes SetAnalogBtnToFunc read analog values for
	/// that function.
	/// </summary>
	public uint _analogBit = 0;                 // うち、アナログの格納用
	public uint _analogReverseBit = 0;          // うち、アナログをマイナスで返す
    /// <summary>
    /// Indexed by button bit position, not by function: SetAnalogBtnToFunc and the threshold
    /// setters both find their entry with ConvertBitToPos on a button bit.
    /// </summary>
    public GaUIAnalogInfo[] _aAnalogInfo;       // 入力値ヘルパークラス

    /// <summary>
    /// A function whose bit is set here has its raw analog value clipped to one sign. The matching
    /// bit in _analogPositiveNumberBit keeps positive values when set and negative values when
    /// clear.
    /// </summary>
    public uint _analogSelectBit = 0;           // 符号付きアナログ入力時に0以上のみ有効にするか0以下のみ有効にするかを格納
    public uint _analogPositiveNumberBit = 0;   // うち、正値を格納

    /// <summary>
    /// Every bit in an entry must be held together for that function to fire; 0 means there is no
    /// requirement.
    /// </summary>
    public uint[] _aCombinationFirstKey;        // 機能に割り当てたボタンがこれらのボタンと同時に押された際に動作するように（無入力の際強制的に無効化される）、まず対象となるキー
    /// <summary>
    /// Holding any one of these bits blocks the function; 0 means there is no exclusion.
    /// </summary>
    public uint[] _aCombinationExecludeKey;     // 機能に割り当てたボタンがこれらのボタンが押された際に動作しないように

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GaUIControllerInfo()
    {
        // Every per-function table has GAUI_FUNCTION_MAX (32) entries, so a function number also
        // serves as the bit index into the uint masks.
        _aFunction = new uint[GaInputUtil.GAUI_FUNCTION_MAX];
        _aAnalogInfo = new GaUIAnalogInfo[GaInputUtil.GAUI_FUNCTION_MAX];
        for (int i = 0; i < _aAnalogInfo.Length; ++i)
        {
            _aAnalogInfo[i] = new GaUIAnalogInfo();
        }
        _aCombinationFirstKey = new uint[GaInputUtil.GAUI_FUNCTION_MAX];
        _aCombinationExecludeKey = new uint[GaInputUtil.GAUI_FUNCTION_MAX];
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~GaUIControllerInfo()
    {
    }

    /// デジタル入力値を「機能」単位に変換
    /// @param[out] funcBit [out]機能
    public void SetDigitalBtnToFunc(ref GaVController controller, ref uint funcBit)
    {
        // With no button held nothing is added, and the caller's funcBit is left as it was rather
        // than cleared.
        if (controller.GetDigital() == 0)
        {
			return;
        }
        
		// Walks the function bits 1, 2, 4, ... in step with i, so function i sets bit i of
		// funcBit.
		uint funcBitArray = 1;
		for (int i = 0; i < GaInputUtil.GAUI_FUNCTION_MAX; ++i, funcBitArray <<= 1)
		{
			// For example, a first key of 0x3 with only 0x1 held gives 0x1 != 0x3, so the function
			// is skipped.
			if(_aCombinationFirstKey[i] != 0 && (_aCombinationFirstKey[i] & controller.GetDigital()) != _aCombinationFirstKey[i])
			{
				continue;
			}

			if(_aCombinationExecludeKey[i] != 0 && (_aCombinationExecludeKey[i] & controller.GetDigital()) != 0)
			{
				continue;
			}

			// One mapped button is enough. funcBit is OR-ed, so results from several controllers
			// build up in the same value.
			if((_aFunction[i] & controller.GetDigital()) != 0)
			{
				funcBit |= funcBitArray;
			}
		}
    }

    /// アナログ入力値を「機能」単位に変換
    /// @param[in]  controller   コントローラー
    /// @param[out] dstBit 機能（アナログのみ対象）
    /// @param[in]  analogArray  機能に対して有効となったアナログの値（index1はfunctionを指定するものとする）
    /// @param[in]  analogLowerThredshold  機能に対して有効となった最低値を格納
    /// @param[in]  analogUpperThredshold  機能に対して有効となった最大値を格納
    public void SetAnalogBtnToFunc(ref GaVController controller, ref uint dstBit,
		float[] analogArray, float[] analogLowerThresholdArray, float[] analogUpperThresholdArray)
    {
		// bitArray is function i's bit; it selects that function in the per-function masks and is
		// the bit set in dstBit on success.
		int bitArray = 1;
		for (int i = 0; i < GaInputUtil.GAUI_FUNCTION_MAX; ++i, bitArray <<= 1)
		{
			if ((_analogBit & bitArray) == 0)
			{
				continue;
			}

			uint analogFunc = _aFunction[i];	// そのボタンに割り当てられている機能
			if (analogFunc == 0)
			{
				continue;
			}

			// Applies the same combination rules as the digital path, both tested against the
			// controller's digital buttons.
			if (_aCombinationFirstKey[i] != 0 && (_aCombinationFirstKey[i] & controller.GetDigital()) != _aCombinationFirstKey[i])
			{
				continue;
			}

			if (_aCombinationExecludeKey[i] != 0 && (_aCombinationExecludeKey[i] & controller.GetDigital()) != 0)
			{
				continue;
			}

			uint funcBitArray = 1;
			// Walks the buttons mapped to function i; each button's analog value and its own
			// thresholds are looked up by that button's position.
			for (int n = 0; n < GaInputUtil.GAUI_FUNCTION_MAX; ++n, funcBitArray <<= 1)
			{
				// その機能を使っていない場合、処理しない
				if ((funcBitArray & analogFunc) == 0)
				{
					continue;
				}

				// 入力系値を変換
				int pos = GaInputUtil.ConvertBitToPos(funcBitArray);
				GaUIAnalogInfo analogInfo = _aAnalogInfo[pos];
				// 入力系値を格納させて上限値下限値を返す
				if (analogLowerThresholdArray != null)
				{
					// These arrays are filled only when the caller passes them; UpdateKeyData
					// passes null for both.
					analogLowerThresholdArray[i] = analogInfo.GetLowerThreshold();
				}
				if (analogUpperThresholdArray != null)
				{
					analogUpperThresholdArray[i] = analogInfo.GetUpperThreshold();
				}

				float origVal = controller.GetAnalog((int)funcBitArray);

 				if((_analogSelectBit & bitArray) != 0)  // 登録されていれば、指定した符号の値のみ有効にし、それ以外の値が入力されていれば０にする
				{
					if((_analogPositiveNumberBit & bitArray) != 0)     // 正値
					{
						if (origVal < 0.0f) // 正値のみなので0にする
						{
							origVal = 0.0f;
						}
					}
					else    // 負値
					{
						if (origVal > 0.0f) // 負値なので0にする
						{
							origVal = 0.0f;
						}
					}
				}

				// Applies the dead zone and the scaling. With the default thresholds 0.29 and 1.0,
				// a raw 0.645 becomes (0.645 - 0.29) / 0.71 = 0.5, and any raw magnitude up to
				// 0.29 becomes 0.
				float tmp = analogInfo.SetAnalog(origVal);
				if (tmp == 0)
				{
					// A value inside the dead zone neither writes analogArray nor sets the
					// function bit, so a nonzero result already stored from another mapped button
					// stays.
					continue;
				}

				if ((_analogReverseBit & bitArray) != 0)
				{
					// マイナスで格納
					analogArray[i] = -tmp;
				}
				else
				{
					// When several buttons share one function, the last one in bit order with a
					// nonzero value wins.
					analogArray[i] = tmp;
				}

				// 成功したことを示すビットを立てる
				dstBit |= (uint)bitArray;
			}
		}
    }

    /// 制限値の変更
    /// @param[in]  lowerThreshold  制限値
    private void SetLowerThreshold(uint btnBit, float lowerThreshold)
    {
        // btnBit must have exactly one bit set, because ConvertBitToPos shifts right until the
        // value equals 1.
        int pos = GaInputUtil.ConvertBitToPos(btnBit);
        _aAnalogInfo[pos].SetLowerThreshold(lowerThreshold);
    }

    /// 初期化
    public void Init()
    {
        // Resets the mappings only. The GaUIAnalogInfo thresholds are kept, because Clear zeroes
        // only their stored values.
        _using          = false;

        _analogBit      = 0;
        _analogReverseBit = 0;

		for (int index = 0; index < GaInputUtil.GAUI_FUNCTION_MAX; ++index)
		{
			_aFunction[index] = 0;
			_aCombinationFirstKey[index] = 0;
			_aCombinationExecludeKey[index] = 0;
		}

		for (int index = 0; index < GaInputUtil.GAUI_FUNCTION_MAX; ++index)
		{
			_aAnalogInfo[index].Clear();
		}
		
        _analogSelectBit = 0;
        _analogPositiveNumberBit = 0;
    }
}
