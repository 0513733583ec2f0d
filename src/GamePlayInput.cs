/*
 * Captures the player's direction, stop and jump input once per game-time frame. It either records
 * that input into a per-frame buffer or, in replay mode, replaces it with the buffered value. Each
 * Check query first calls Reflesh, which samples the controller, caches the result in _lastInput,
 * and writes or reads _recordBuffer at the current progress time. Start and End bracket a play:
 * End run-length encodes the recorded frames and stores them with the course and display settings
 * as a replay record. SetInputRecordData loads such data back and turns on replay mode, which
 * Start then leaves untouched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 入力担当
/// </summary>
public class GamePlayInput
{
	/// <summary>
	/// Bit flags, so one byte per frame can hold a direction together with Stop and BombJump; live
	/// sampling sets at most one direction bit.
	/// </summary>
	[System.FlagsAttribute]
	public enum InputData : byte
	{
		None			= 0,
		DirRight		= 1 << 0,
		DirUp			= 1 << 1,
		DirLeft			= 1 << 2,
		DirDown			= 1 << 3,
		BombJump		= 1 << 4,
		Stop			= 1 << 5,
	}
	private	GameFramework           _parentFramework;

	/// <summary>
	/// Last game-time frame written to _recordBuffer while recording; after replay data is loaded
	/// it holds the number of decoded frames instead.
	/// </summary>
	private	int						_recordTime;

	/// <summary>
	/// Progress time seen by the last Reflesh, used to skip re-sampling within one frame and to
	/// find skipped frames.
	/// </summary>
	private	int						_lastTime;
	private	InputData				_lastInput;
	private static int				RECORD_TIME_MAX = 60*15*60;
	/// <summary>
	/// One input value per game-time frame, indexed directly by progress time; frames at or past
	/// RECORD_TIME_MAX are not recorded.
	/// </summary>
	private	InputData[]				_recordBuffer = new InputData[RECORD_TIME_MAX];

	private	bool					_isStart;
	private	bool					_isReplay;
	/// <summary>
	/// Set by BreakRecord; while it is set, End stores no replay for this play.
	/// </summary>
	private	bool					_isInvalidRecord;
	private	bool					_isEnableReplay;

	private	GameTuningParam			_tuningParam;
	private	GameTuningParamGhost	_tuningParamGhost;

	public GamePlayInput()
    {
    }

	~GamePlayInput()
	{
	}

	public bool IsEnableReplay()
	{
		return _isEnableReplay;
	}

	/// <summary>
	/// True when any bit of check is also set in input.
	/// </summary>
	private bool CheckInput(InputData input, InputData check)
	{
		return ((byte)(input & check))==0?false:true;
	}

	public void Init(GameFramework parentFramework)
	{
		_parentFramework = parentFramework;
	}

	/// <summary>
	/// In replay mode the validity flags are kept as they are, so only a live play starts a fresh
	/// recording.
	/// </summary>
	public void Start()
	{
		_isStart = true;
		if(!_isReplay)
		{
			_isInvalidRecord = false;
			_isEnableReplay  = false;
		}
	}

	public void End()
	{
		_isStart = false;
		// Only a live play whose recording was not broken produces a replay.
		if(!_isInvalidRecord && !_isReplay)
		{
			_isEnableReplay = true;

			ReplayRecord record = new ReplayRecord();
			record.SetCourceId(PlayInfo.CourceId);
			record.SetVersionId(Singleton<Property>.Instance.GetReplayVersion());
			// Encodes frames 0 to _recordTime - 1 as (count, input) byte pairs, so the size passed
			// on is twice the number of runs.
			List<byte> bytes = GetInputRecordData();
			record.SetInputRecordData(_recordTime, bytes.Count, bytes.ToArray(), true);

			var msb = Singleton<Property>.Instance.GameSetting.GetGameModeSetting();
			record.SetMazeSkinTableId(msb.GetMazeSkinTableId());
			record.SetBgSkinTableId(msb.GetBgSkinTableId());
			record.SetCharaSkinTableId(msb.GetCharaSkinTableId());
			record.SetBgmId(msb.GetBgmId());
			record.SetCameraId(msb.GetSlantTypeId());
			record.SetStartHighScore((int)PlayInfo.ScoreMng.HighScore);
			Singleton<Property>.Instance.SetReplayRecord(PlayInfo.CourceId, record, true);
		}
	}

	public void SaveForDemo(){
	}

	public void BreakRecord()
	{
		_isInvalidRecord = true;
	}

	public bool IsRecordValid()
	{
		return !_isInvalidRecord;
	}

	/// <summary>
	/// If several direction bits are set, up wins, then down, left and right.
	/// </summary>
	public Direction.DIR CheckInputDirection()
	{
		Direction.DIR dir = Direction.DIR.NOTHING;
		Reflesh();
		if (CheckInput(_lastInput, InputData.DirUp ))
		{
			dir = Direction.DIR.UP;
		}else if (CheckInput(_lastInput, InputData.DirDown))
		{
			dir = Direction.DIR.DOWN;
		}else if (CheckInput(_lastInput, InputData.DirLeft))
		{
			dir = Direction.DIR.LEFT;
		}else if (CheckInput(_lastInput, InputData.DirRight))
		{
			dir = Direction.DIR.RIGHT;
		}
		return dir;
	}

	public bool CheckInputBombJump()
	{
		bool flag = false;
		Reflesh();
		if (CheckInput(_lastInput, InputData.BombJump))
		{
			flag = true;
		}
		return flag;
	}

	public bool CheckInputStop()
	{
		bool flag = false;
		Reflesh();
		if (CheckInput(_lastInput, InputData.Stop))
		{
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// True when any flag, direction or not, is in this frame's input.
	/// </summary>
	public bool CheckInputAny()
	{
		bool flag = false;
		Reflesh();
		if ((byte)_lastInput != (byte)InputData.None)
		{
			flag = true;
		}
		return flag;
	}

	private void Reflesh()
	{
		int gameTime = GameFw.GetGamePlayInfo().GetProgressTime(true);
		// At progress time 0 the input is sampled on every call; at any other time, repeated calls
		// in the same frame return early and reuse _lastInput.
		if(gameTime != 0)
		{
			if(_lastTime == gameTime) return;
		}

		_lastInput = InputData.None;
        // Directions are exclusive here: only the first held one of up, down, left and right is
        // stored.
        if (Pce2Input.PlayerInput.GetLevel(HumanInput.PlayerInputLabel.UP) != 0)
		{
            _lastInput |= InputData.DirUp;
        }
        else if (Pce2Input.PlayerInput.GetLevel(HumanInput.PlayerInputLabel.DOWN) != 0)
        {
            _lastInput |= InputData.DirDown;
        }
        else if (Pce2Input.PlayerInput.GetLevel(HumanInput.PlayerInputLabel.LEFT) != 0)
        {
            _lastInput |= InputData.DirLeft;
        }
        else if (Pce2Input.PlayerInput.GetLevel(HumanInput.PlayerInputLabel.RIGHT) != 0)
        {
            _lastInput |= InputData.DirRight;
        }

		if(Pce2Input.PlayerInput.GetLevel(HumanInput.PlayerInputLabel.STOP)>0)
		{
			_lastInput |= InputData.Stop;
		}
		// Jump reads the trigger value rather than the held level, unlike the other inputs.
		if(Pce2Input.PlayerInput.GetTrig(HumanInput.PlayerInputLabel.JUMP)!=0)
		{
			_lastInput |= InputData.BombJump;
		}
		if(_isStart)
		{
			if(_isReplay)
			{
				// While replaying, live input is discarded and the buffered frame is used instead;
				// frames outside the recorded range read as no input.
				if(0<= gameTime && gameTime <= _recordTime && gameTime < _recordBuffer.Length)
				{
					_lastInput = _recordBuffer[gameTime];
				}else{
					_lastInput = InputData.None;
				}
			}else{
				if(0<=gameTime && gameTime < RECORD_TIME_MAX)
				{
					// If frames were skipped since the last sample, for example last 10 and now
					// 13, frames 11 and 12 are filled with None.
					if(_lastTime+1 < gameTime)
					{
						for(int i=_lastTime+1; i < gameTime; ++i)
						{
							_recordBuffer[i] = InputData.None;
						}
					}
					_recordBuffer[gameTime] = _lastInput;
					_recordTime = gameTime;
				}
			}
		}
		_lastTime = gameTime;
	}

	/// <summary>
	/// Run-length encoding: consecutive equal inputs become a count byte followed by the input
	/// byte, with counts capped at 255. For example, frames None, None, DirUp give 2, 0, 1, 2.
	/// </summary>
	public List<byte> GetInputRecordData()
	{
		List<byte> recordData = new List<byte>(_recordTime*2);
		// 記録
		byte lastInput = 0;
		byte lastNum = 0;
		int numCount = 0;
		for(int i = 0; i < _recordTime; ++i)
		{
			byte input = (byte)_recordBuffer[i];
			if(lastNum == 0)
			{
				lastInput = input;
			}
			if(input == lastInput && lastNum<255 )
			{
				lastNum++;
			}else{
				numCount += lastNum;
				recordData.Add(lastNum);
				recordData.Add(lastInput);
				lastNum = 0;
				// Steps back so the current frame starts the next run once the finished run has
				// been written.
				i--;
			}
		}
		// Writes the final open run, which the loop itself never flushes.
		if(lastNum!=0)
		{
			numCount += lastNum;
			recordData.Add(lastNum);
			recordData.Add(lastInput);
		}
		// The counts summed over all pairs must equal the number of frames encoded; if not, only a
		// warning is logged and the data is still returned.
		if(numCount != _recordTime)
		{
			PCE2.DebugLog.LogWarning(LogLevel.Level1, "記録データが正しく生成出来ませんでした.");
		}
		return recordData;
	}

	public void SetInputRecordData(int recordTime, int recordSize, byte[] inputRecordData)
	{
		SetInputRecordData(recordTime, recordSize, inputRecordData, ref _recordTime, ref _recordBuffer);
		// Replay mode is switched on after the call whatever the outcome of the decode.
		_isReplay = true;
	}

	/// <summary>
	/// Expands (count, input) pairs back into one InputData per frame, writing from index 0 and
	/// leaving oRecordTime at the total frame count.
	/// </summary>
	private void SetInputRecordData(int iRecordTime, int iRecordSize, byte[] iInputRecordData, ref int oRecordTime, ref InputData[] oInputBuffer)
	{
		// Odd-length data is rejected before anything is written, leaving the target buffer and
		// frame count as they were.
		if((iInputRecordData.Length % 2) != 0)
		{
			PCE2.DebugLog.LogWarning(LogLevel.Level1, "記録データのサイズが不正です{0}.", iInputRecordData.Length);
			return;
		}
		// 展開
		oRecordTime = 0;
		int numCount = 0;
		// Only the smaller of the declared size and the real array length is read, and the loop
		// condition ignores a trailing lone byte.
		int recordSize = Mathf.Min(iRecordSize, iInputRecordData.Length);
		for(int i=0; i + 1 < recordSize;i+=2)
		{
			int   num  = iInputRecordData[i];
			byte data = iInputRecordData[i+1];
			// A run that would pass the end of the buffer stops decoding; runs already written are
			// kept.
			if(oRecordTime + num > oInputBuffer.Length)
			{
				PCE2.DebugLog.LogWarning(LogLevel.Level1, "記録データが長すぎます{0}.", oRecordTime + num);
				break;
			}
			numCount += num;
			for(byte j=0; j < num; ++j)
			{
				oInputBuffer[oRecordTime+j] = (InputData)data;
			}
			oRecordTime += num;
		}
		if(numCount != oRecordTime)
		{
			PCE2.DebugLog.LogWarning(LogLevel.Level1, "記録データが正しく展開出来ませんでした.");
		}
	}

	/// <summary>
	/// Decodes the data into a separate buffer and compares it frame by frame with the recorded
	/// buffer, returning false on a frame count or content mismatch.
	/// </summary>
	private bool VerifyRecordData(int recordTime, int recordSize, byte[] recordData)
	{
		InputData[] inputRecord = new InputData[RECORD_TIME_MAX];
		int inputRecordTime = 0;
		SetInputRecordData(recordTime, recordSize, recordData, ref inputRecordTime, ref inputRecord);
		if(recordTime != inputRecordTime)
		{
			PCE2.DebugLog.LogWarning(LogLevel.Level1, "[VerifyRecordData]: 記録時間が違います{0}!={1}", recordTime, inputRecordTime);
			return false;
		}
		for(int i = 0; i < recordTime;++i)
		{
			if(_recordBuffer[i] != inputRecord[i])
			{
				PCE2.DebugLog.LogWarning(LogLevel.Level1, "[VerifyRecordData]: 記録データが違います[{0}] '{1}'!='{2}'", i, _recordBuffer[i], inputRecord[i]);
				return false;
			}
		}
		return true;
	}

	protected GameFramework GameFw
	{
		get{
			return _parentFramework;
		}
	}

	protected GamePlayInfo PlayInfo
	{
		get{
			return GameFw.GetGamePlayInfo();
		}
	}
	protected GameTuningParam Tuning
	{
		get{
			// Looked up once and cached for later calls.
			if(_tuningParam == null)
			{
				_tuningParam = Framework.Instance.GetGameTuningParam();
			}
			return _tuningParam;
		}
	}

	protected GameTuningParamGhost TuningGhost
	{
		get{
			if (_tuningParamGhost == null)
			{
				_tuningParamGhost = PlayInfo.GetTuningParamGhost();
			}
			return _tuningParamGhost;
		}
	}

}
