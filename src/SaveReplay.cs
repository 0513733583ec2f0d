/*
 * Keeps a fixed table of 40 score-attack replay records, 10 courses by 4 modes, stored mode-major.
 * Init assigns each slot its course id from the tuning parameters, and after that records are
 * found and replaced by course id. writeToStream and readFromStream move every record's raw binary
 * form in table order. Serialize and Deserialize instead write a count followed by length-prefixed
 * encrypted records, which are matched back to slots by course id. SetSaRecord also remembers the
 * slot it last set and whether a save was requested.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

//-----------------------------------------------------------------------
// SaveReplay.
// 
// スコアアタック用のリプレイデータ保存クラス
//-----------------------------------------------------------------------
public class SaveReplay
{
	//  最大数
	const int SA_COURCE_MAX = 10;
	const int SA_MODE_MAX = 4;

	private const string DIRECTORYNAME = "ReplaySave";

	// 相対パスで保存する
	private const string FILENAME_BASE = "Replay";
	private const string FILE_EXT = ".dat";

	//--------------------------------------------------------------------
	// 内部変数
	//--------------------------------------------------------------------
	private ReplayRecord[] _replayRecordTbl;

	bool _isUniqueDirectoryName;

	//--------------------------------------------------------------------
	// コンストラクタ
	//--------------------------------------------------------------------
	public SaveReplay()
	{
		SetUniqueDirectoryNameFlag();
		//スコアアタック＿ステージ毎リプレイ初期化
		_replayRecordTbl = new ReplayRecord[SA_COURCE_MAX * SA_MODE_MAX];
		// Every slot gets a record, so lookups inside indexes 0 to 39 never return null, and all
		// slots start with course id -1.
		for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
		{
			for (uint midx = 0; midx < SA_MODE_MAX; midx++)
			{
				//保存
				_replayRecordTbl[GetSaTableIndex( cidx , midx)] = new ReplayRecord();
			}
		}
		SaveLoadIndex = 0;
		IsRequestSave = false;
	}
	//--------------------------------------------------------------------
	// スコアアタックリプレイ（テーブルの方）取得
	//--------------------------------------------------------------------
	uint GetSaTableIndex(uint courceIdx, uint modeIdx )
	{
		// Mode-major: course 3 in mode 2 is 2 * 10 + 3 = 23. Callers must keep courceIdx below 10
		// and modeIdx below 4. Outside that range the index lands on another slot or past the end,
		// where GetSaRecordByIndex returns null.
		return (modeIdx * SA_COURCE_MAX ) + courceIdx;
	}
	//--------------------------------------------------------------------
	// スコアアタックリプレイの数取得
	//--------------------------------------------------------------------
	public int GetSaRecordNum()
	{
		return _replayRecordTbl != null ? _replayRecordTbl.Length : 0;
	}
	//--------------------------------------------------------------------
	// スコアアタックリプレイ取得（）
	//--------------------------------------------------------------------
	public ReplayRecord GetSaRecordByIndex( uint index )
	{
		return index < GetSaRecordNum() ? _replayRecordTbl[index] : null;
	}
	//--------------------------------------------------------------------
	// スコアアタックリプレイ取得（）
	//--------------------------------------------------------------------
	public ReplayRecord GetSaRecord(uint courceIdx, uint modeIdx)
	{
		uint index = GetSaTableIndex(courceIdx, modeIdx);
		return GetSaRecordByIndex(index);
	}
    //--------------------------------------------------------------------
    // スコアアタックリプレイ取得
    //--------------------------------------------------------------------
    public ReplayRecord GetSaRecord(int courceId)
	{
		// Scans course-outer, mode-inner and returns the first slot with the id. If two slots
		// share a course id, the lower course index wins, then the lower mode index; with no match
		// the result is null. Before Init every slot holds -1, so an id of -1 finds slot 0.
		for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
		{
			for (uint midx = 0; midx < SA_MODE_MAX; midx++)
			{
				ReplayRecord replayRecord = GetSaRecord(cidx, midx);
				if (replayRecord != null && courceId == replayRecord.CourceId)
				{
					return replayRecord;
				}
			}
		}
		return null;
	}
	//--------------------------------------------------------------------
	// スコアアタックリプレイ設定
	//--------------------------------------------------------------------
	public bool SetSaRecord(ReplayRecord record, bool requestSave)
	{
		// Copies record into the first slot with the same course id, using the same scan order as
		// GetSaRecord. It then stores that slot's index in SaveLoadIndex for OnLoadReplay and sets
		// IsRequestSave. If no slot matches, nothing changes and the result is false.
		for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
		{
			for (uint midx = 0; midx < SA_MODE_MAX; midx++)
			{
				ReplayRecord replayRecord = GetSaRecord(cidx, midx);
				if (replayRecord != null && record.CourceId == replayRecord.CourceId)
				{
					//本体のコピー（非アンセーフ書き込み）
					replayRecord.Set(record);

					//書き込みリクエスト
					IsRequestSave = requestSave;

					//読み書きのインデックスを登録
					SaveLoadIndex = GetSaTableIndex(cidx, midx);
					return true;
				}
			}
		}
		return false;
	}

	//--------------------------------------------------------------------
	// フォルダ名の取得
	//--------------------------------------------------------------------
	public string GetDirectoryName(ReplayRecord record)
	{
		// The flag is assigned only in SetUniqueDirectoryNameFlag. When true, the directory is
		// named after the record's file name without its extension.
		if (_isUniqueDirectoryName)
		{
			return GetFileName(record, false);
		}
		else
		{
			return DIRECTORYNAME;
		}
	}
	//--------------------------------------------------------------------
	// ファイル名の取得
	//--------------------------------------------------------------------
	public string GetFileName(ReplayRecord record, bool ext = true)
	{
		if( record == null )
		{
			return string.Format ("{0}{1}",  FILENAME_BASE, ext ? FILE_EXT : string.Empty);
		}
		// Course id is zero-padded to five digits: id 12 gives Replay00012.dat and id -1 gives
		// Replay-00001.dat. A null record gives Replay.dat.
		return string.Format ("{0}{1:D5}{2}", FILENAME_BASE, record.CourceId, ext ? FILE_EXT : string.Empty);
	}

	//--------------------------------------------------------------------
	// 初期化（数値が入っていない場合にコースリプレイを初期化する）
	//--------------------------------------------------------------------
	public void Init(GameTuningParam tuningParam)
	{
        // エディター環境だとNullになることがあった。
        if (tuningParam == null) return;

        // Slots without a tuning entry keep their current course id. A slot whose version differs
        // is reset, which clears its header and data but not its version, course id or hash.
        int vid = Singleton<Property>.Instance.GetReplayVersion();

		for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
		{
			for (uint midx = 0; midx < SA_MODE_MAX; midx++)
			{
				GameTuningParamCource param = tuningParam.GetTuningParamCourceTableOfScoreAttack((int)cidx, (int)midx);
				if (param != null)
				{
					ReplayRecord replayRecord = GetSaRecord(cidx, midx);
					if( replayRecord != null)
					{
						replayRecord.CourceId = param.courceId;
						if( replayRecord.VersionId != vid)
						{
							//バージョンが違う場合はリセットする
							replayRecord.Reset();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Packed data is the bundle built by Serialize and fills slots by course id. Otherwise, data
	/// is a single record from ReplayRecord.Serialize, loaded into the slot at SaveLoadIndex with
	/// that slot's course id left unchanged. Any failure gives false.
	/// </summary>
	public bool OnLoadReplay(byte[] data,bool packed)
	{
		try
		{
			if(packed)
			{
				if( Deserialize(data))
				{
					//暗号解除でデータ取得する
					return true;
				}
			}
			else
			{
				ReplayRecord replayRecord = GetSaRecordByIndex(SaveLoadIndex);
				if ( replayRecord != null && replayRecord.Deserialize(data,false))
				{
					//暗号解除でデータ取得する
					return true;
				}
			}
		}
		catch
		{ }
		return false;
	}
	//--------------------------------------------------------------------
	// リプレイ情報をロードする（全データ)
	//--------------------------------------------------------------------
	public bool Deserialize(byte[] data)
	{
		try
		{
			// Expects Serialize's layout: version, entry count, then for each entry an int length
			// followed by that many bytes of one encrypted record.
			int vid = Singleton<Property>.Instance.GetReplayVersion();
			using (var mstr = new System.IO.MemoryStream(data))
			{
				var reader = new System.IO.BinaryReader(mstr);
				int rversion = reader.ReadInt32();
				if (rversion == vid)
				{
					bool isLoaded = false;
					int size = reader.ReadInt32();
					for ( int i = 0; i < size; ++i )
					{
						isLoaded = false;

						int sizePacked = reader.ReadInt32();
						byte[] packedData = reader.ReadBytes(sizePacked);
						if (packedData != null && sizePacked > 0)
						{
							ReplayRecord tmp = new ReplayRecord();
							// Passing true copies the stored course id into tmp, which is then
							// used to find the slot. A freshly constructed tmp carries the current
							// version, so the entry is checked against it.
							if (tmp.Deserialize(packedData, true))
							{
								ReplayRecord record = GetSaRecord(tmp.CourceId);
								if (record != null)
								{
									record.Set(tmp);
									isLoaded = true;
								}
								else
								{
									Debug.Log( string.Format("replay data[{0}] courceId not found. {1}", i, tmp.CourceId));
								}
							}
							else
							{
								Debug.Log(string.Format("replay data[{0}] deserialize error.", i));
							}
						}
						else
						{
							Debug.Log(string.Format("replay data[{0}] read error. size={1}", i, sizePacked));
						}
						// Loading stops at the first failing entry, and slots filled before it
						// keep their new contents even though the result is false. A count of zero
						// also returns false, since isLoaded never becomes true.
						if( ! isLoaded )
						{
							break;
						}
					}
					if( isLoaded )
					{
						return true;
					}
				}
				else
				{
					Debug.Log(string.Format("replay data version is old {0}!={1}", rversion, vid));
				}
			}
		}
		catch
		{
		}
		return false;
	}

	//--------------------------------------------------------------------
	// リプレイ情報をセーブする
	//--------------------------------------------------------------------
	public void writeToStream(System.IO.Stream ostream)
	{
		// Disposing the BinaryWriter also closes ostream. Records are written back to back without
		// their own lengths, so readFromStream relies on each header's size field to find the next
		// record.
		using (var writer = new BinaryWriter(ostream))
		{
			writer.Write(Singleton<Property>.Instance.GetReplayVersion());
			writer.Write(_replayRecordTbl.Length);
			foreach (var p in _replayRecordTbl)
			{
				p.writeToWriter(writer);
			}
		}
	}
	//--------------------------------------------------------------------
	// リプレイ情報をロードする
	//--------------------------------------------------------------------
	public void readFromStream(System.IO.Stream istream)
	{
		using (var reader = new BinaryReader(istream))
		{
			var readVersion = reader.ReadInt32();

			// A version or table length mismatch throws MementoException. A record that fails
			// loadFromReader also throws, leaving the records before it already overwritten.
			// Disposing the reader closes istream.
			if (readVersion != Singleton<Property>.Instance.GetReplayVersion())
			{
				throw new MementoException("ReplayVersionMissmatch");
			}
			var readLength = reader.ReadInt32();
			if (readLength != _replayRecordTbl.Length)
			{
				throw new MementoException("Tbl size miss match");
			}
			foreach (var p in _replayRecordTbl)
			{
				p.loadFromReader(reader);
			}
		}
	}

	//--------------------------------------------------------------------
	// リプレイ情報をシリアライズする
	//--------------------------------------------------------------------
	public byte[] Serialize()
	{
		try
		{
			// Counts non-null slots first so the count written matches the entries that follow;
			// both loops walk the same order. Each entry is encrypted separately. If any record's
			// Serialize returns null, reading its Length throws and the method returns null.
			int vid = Singleton<Property>.Instance.GetReplayVersion();
			using (var mstr = new System.IO.MemoryStream())
			{
				var writer = new System.IO.BinaryWriter(mstr);

				writer.Write(vid);

				int count = 0;
				for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
				{
					for (uint midx = 0; midx < SA_MODE_MAX; midx++)
					{
						ReplayRecord replayRecord = GetSaRecord(cidx, midx);
						if (replayRecord != null)
						{
							count++;
						}
					}
				}
				writer.Write(count);

				for (uint cidx = 0; cidx < SA_COURCE_MAX; cidx++)
				{
					for (uint midx = 0; midx < SA_MODE_MAX; midx++)
					{
						ReplayRecord replayRecord = GetSaRecord(cidx, midx);
						if (replayRecord != null)
						{
							var packedData = replayRecord.Serialize();
							writer.Write(packedData.Length);
							foreach (var p in packedData)
							{
								writer.Write(p);
							}
						}
					}
				}

				return mstr.ToArray();
			}
		}
		catch
		{
		}
		return null;
	}

	//  今は番号
	public uint SaveLoadIndex
	{
		// Slot index stored by SetSaRecord and used by OnLoadReplay for unpacked data; starts at
		// 0.
		get;
		set;
	}
	//  フラグ（読み書きリクエストしているか）
	public bool IsRequestSave
	{
		// Set by SetSaRecord from its requestSave argument; starts false.
		get;
		set;
	}

	private void SetUniqueDirectoryNameFlag()
	{
		_isUniqueDirectoryName = false;
	}
}
