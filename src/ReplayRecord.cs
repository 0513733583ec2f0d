/*
 * Holds one replay: a header (skins, BGM, camera mode, record time and size, starting high score,
 * course id and a SHA-256 of the input buffer) plus a fixed-size input byte buffer. It has two
 * persistence paths. writeToWriter and loadFromReader write a version int followed by the header
 * as raw int32 values. Serialize and Deserialize write the header as JSON and by default wrap the
 * result with Encrypt and Decrypt. Set copies one record into another. SetInputRecordData computes
 * the hash that Deserialize later checks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using static GameFramework;

[System.Serializable]
public class ReplayRecord
{
	// 可変長データの最大サイズ
	private const int RECORD_DATA_MAX = 72128;

	/// <summary>
	/// Header shared by both formats. readFromReader and writeToWriter lay it out as the 32 hash
	/// bytes followed by nine int32 values, 68 bytes in all, so the two methods must keep the same
	/// field order.
	/// </summary>
	[System.Serializable]
	public class HeaderInfo
	{
		[UnityEngine.SerializeField]
		public int _charaSkinTableId = 0;
		[UnityEngine.SerializeField]
		public int _mazeSkinTableId = 0;
		[UnityEngine.SerializeField]
		public int _bgSkinTableId = 0;
		[UnityEngine.SerializeField]
		public int _bgmId = 0;
		[UnityEngine.SerializeField]
		public int _cameraId = 0;
		[UnityEngine.SerializeField]
		public int _inputRecordTime = 0;
		[UnityEngine.SerializeField]
		public int _inputRecordSize = 0;
		[UnityEngine.SerializeField]
		public int _startHighScore = 0;

		/// <summary>
		/// SHA-256 of the whole input buffer, not just its used bytes. SetInputRecordData fills it
		/// and Deserialize compares against it.
		/// </summary>
		[UnityEngine.SerializeField]
		public byte[] _hash = new byte[32];
		/// <summary>
		/// Stays -1 until a course is assigned. Unlike the other fields, it survives Reset, and
		/// SetHeaderInfo does not copy it.
		/// </summary>
		[UnityEngine.SerializeField]
		public int _courceId = -1;

		/// <summary>
		/// The hash and course id are initialised only here, because Reset leaves both of them
		/// alone.
		/// </summary>
		public HeaderInfo() {
			Array.Clear(_hash, 0, _hash.Length);
			_courceId = -1;
			Reset();
		}

		public void Reset()
		{
			_charaSkinTableId = 0;
			_mazeSkinTableId = 0;
            _bgSkinTableId = 0;
			_bgmId = 0;
			_cameraId = 0;
			_inputRecordTime = 0;
			_inputRecordSize = 0;
			_startHighScore = 0;
		}

		/// <summary>
		/// Reads the 68-byte layout in the same order writeToWriter writes it. A stream that ends
		/// early makes ReadInt32 throw EndOfStreamException.
		/// </summary>
		public void readFromReader(BinaryReader reader)
		{
			reader.Read(_hash, 0, _hash.Length);

			_courceId = reader.ReadInt32();
			_charaSkinTableId = reader.ReadInt32();
			_mazeSkinTableId = reader.ReadInt32();
			_bgSkinTableId = reader.ReadInt32();
			_bgmId = reader.ReadInt32();
			_cameraId = reader.ReadInt32();
			_inputRecordTime = reader.ReadInt32();
			_inputRecordSize = reader.ReadInt32();
			_startHighScore = reader.ReadInt32();
		}
		public void writeToWriter(BinaryWriter writer)
		{
			writer.Write(_hash, 0, _hash.Length);

			writer.Write(_courceId);
			writer.Write(_charaSkinTableId);
			writer.Write(_mazeSkinTableId);
			writer.Write(_bgSkinTableId);
			writer.Write(_bgmId);
			writer.Write(_cameraId);
			writer.Write(_inputRecordTime);
			writer.Write(_inputRecordSize);
			writer.Write(_startHighScore);
		}
	}

	//  実行版ID（バージョン）
	[UnityEngine.SerializeField]
	private int				_versionId = Singleton<Property>.Instance.GetReplayVersion();
	//  ヘッダー情報
	[UnityEngine.SerializeField]
	private HeaderInfo		_info = new HeaderInfo();
	//  可変長データそのもの
	[UnityEngine.SerializeField]
	private byte[]			_inputRecordData = new byte[RECORD_DATA_MAX];

	//--------------------------------------------------------------------
	// コンストラクタ
	public ReplayRecord(){ }
	//--------------------------------------------------------------------

	public int GetVersionId()
	{
		return _versionId;
	}
	public void SetVersionId(int versionId)
	{
		_versionId = versionId;
	}

	public int GetCourceId()
	{
		return _info._courceId;
	}
	public void SetCourceId(int courceId)
	{
		_info._courceId = courceId;
	}

	public int GetCharaSkinTableId()
	{
		return _info._charaSkinTableId;
	}
	public void SetCharaSkinTableId(int tableId)
	{
		_info._charaSkinTableId = tableId;
	}

	public int GetMazeSkinTableId()
	{
		return _info._mazeSkinTableId;
	}
	public void SetMazeSkinTableId(int tableId)
	{
		_info._mazeSkinTableId = tableId;
	}

	public int GetBgSkinTableId()
	{
		return _info._bgSkinTableId;
	}
	public void SetBgSkinTableId(int tableId)
	{
		_info._bgSkinTableId = tableId;
	}

	public int GetBgmId()
	{
		return _info._bgmId;
	}
	public void SetBgmId(int id)
	{
		_info._bgmId = id;
	}

	public SlantType GetCameraId()
	{
		return (SlantType)_info._cameraId;
	}
	public void SetCameraId(SlantType mode)
	{
		_info._cameraId = (int)mode;
	}

	public int GetStartHighScore()
	{
		return _info._startHighScore;
	}
	public void SetStartHighScore(int score)
	{
		_info._startHighScore = score;
	}

	public int GetInputRecordTime()
	{
		return _info._inputRecordTime;
	}
	public void SetInputRecordTime(int recordTime)
	{
		_info._inputRecordTime = recordTime;
	}

	public int GetInputRecordSize()
	{
		return _info._inputRecordSize;
	}

	public void SetInputRecordSize(int recordSize)
	{
		_info._inputRecordSize = recordSize;
	}

    public byte[] GetInputRecordData()
    {
        return _inputRecordData;
    }
    /// <summary>
    /// Clearing the whole buffer before the copy leaves every byte past recordSize at zero, so the
    /// SHA-256 over all RECORD_DATA_MAX bytes depends only on the first recordSize bytes.
    /// recordSize must not exceed recordData.Length or the buffer length, or Array.Copy throws.
    /// Passing hash false keeps the hash already in the header, which Set relies on to carry the
    /// source's hash over.
    /// </summary>
    public void SetInputRecordData(int recordTime, int recordSize, byte[] recordData, bool hash = true)
    {
        SetInputRecordTime(recordTime);
        SetInputRecordSize(recordSize);
        Array.Clear(_inputRecordData, 0, _inputRecordData.Length);
        Array.Copy(recordData, _inputRecordData, recordSize);
        if (hash)
        {
            Array.Copy(new SHA256Managed().ComputeHash(_inputRecordData), _info._hash, _info._hash.Length);
        }
    }

	public HeaderInfo		Info
	{
		get
		{
			return _info;
		}
	}
	/// <summary>
	/// Copies the skins, BGM, camera, start high score and hash. Course id, record time and record
	/// size are left as they are; Set and Deserialize supply the latter two through
	/// SetInputRecordData.
	/// </summary>
	public void SetHeaderInfo(HeaderInfo info)
	{
		SetCharaSkinTableId(info._charaSkinTableId);
		SetMazeSkinTableId(info._mazeSkinTableId);
        SetBgSkinTableId(info._bgSkinTableId);
        SetBgmId(info._bgmId);
		SetCameraId((SlantType)info._cameraId);
		SetStartHighScore(info._startHighScore);

		Array.Copy(info._hash, Info._hash, Info._hash.Length);
	}


	public int VersionId
	{
		get
		{
			return _versionId;
		}
		set
		{
			_versionId = value;
		}
	}

	public int CourceId
	{
		get
		{
			return _info._courceId;
		}
		set
		{
			_info._courceId = value;
		}
	}

	public int RecordTime
	{
		get
		{
			return _info._inputRecordTime;
		}
		set
		{
			_info._inputRecordTime = value;
		}
	}
	public int RecordSize
	{
		get
		{
			return _info._inputRecordSize;
		}
		set
		{
			_info._inputRecordSize = value;
		}
	}

	/// <summary>
	/// Copies header and input data from s without recomputing the hash, so this record ends up
	/// with s's hash. This record's course id and version id are kept.
	/// </summary>
	public void Set(ReplayRecord s)
	{
		SetHeaderInfo(s.Info);
        SetInputRecordData(s.GetInputRecordTime(), s.GetInputRecordSize(), s.GetInputRecordData(), false);
	}

	//--------------------------------------------------------------------
	// リプレイデータが存在するか
	//--------------------------------------------------------------------
	public bool IsEnable()
	{
		// リプレイがなければfalse
		if ((GetVersionId() != Singleton<Property>.Instance.GetReplayVersion())
			||(( 0== GetInputRecordSize()) ||( 0 == GetInputRecordTime())))
		{
			// A record counts as present only if its version equals the current replay version and
			// both size and time are nonzero. A record straight after Reset fails on the zeros.
			return false;
		}
		return true;
	}
	//--------------------------------------------------------------------
	// リプレイデータがリセット
	//--------------------------------------------------------------------
	public void Reset()
	{
		// Leaves the version id, course id and hash untouched, so a slot keeps its course
		// assignment after a reset.
		Info.Reset();
		Array.Clear(_inputRecordData, 0, _inputRecordData.Length);

	}

	//--------------------------------------------------------------------
	// リプレイ情報を書き込む・読み込む
	//--------------------------------------------------------------------

	public void writeToWriter(BinaryWriter writer)
	{
		// The version written comes from Property, not from _versionId, and it is what
		// loadFromReader checks on the way back.
		writer.Write(Singleton<Property>.Instance.GetReplayVersion());

		_info.writeToWriter(writer);
		if (_info._inputRecordSize != 0)
		{
			// Only the used bytes are written; loadFromReader uses the header's size to know how
			// many bytes to read back.
			writer.Write(_inputRecordData, 0, _info._inputRecordSize);
		}
	}

	public void loadFromReader(BinaryReader reader)
	{
		// VersionId is overwritten before the check, so a mismatching stream still leaves the read
		// version in this record when the exception is thrown.
		VersionId = reader.ReadInt32();

		if (VersionId != Singleton<Property>.Instance.GetReplayVersion())
		{
			throw new MementoException("version missmatch");
		}

		_info.readFromReader(reader);
		// Sizes larger than the buffer are rejected before anything is read into it.
		if (_info._inputRecordSize > _inputRecordData.Length)
		{
			throw new MementoException("data length too long");
		}
		if (_info._inputRecordSize != 0)
		{
			reader.Read(_inputRecordData, 0, _info._inputRecordSize);
		}
	}

	/// <summary>
	/// Layout is: int version, int JSON character count, the JSON characters written one by one
	/// through BinaryWriter (UTF-8 by default), then the first GetInputRecordSize bytes of input.
	/// Deserialize reads the text back with ReadChars, so the count is in characters, not bytes.
	/// Any exception yields null.
	/// </summary>
	public byte[] Serialize(bool isEncrypt = true)
	{
		try
		{
			using (var mstr = new MemoryStream())
			{
				var writer = new BinaryWriter(mstr);

				// Unlike writeToWriter, this writes the record's own VersionId. Deserialize
				// compares it with the receiving record's VersionId.
				writer.Write(VersionId);//	version

				//ヘッダー情報：JSONで簡易的にしてみる
				string jsonInfo = JsonUtility.ToJson(Info);
				writer.Write(jsonInfo.Length);
				foreach (var p in jsonInfo)
				{
					writer.Write(p);
				}
				//入力データ
				for (int i = 0; i < GetInputRecordSize(); i++)
				{
					writer.Write(_inputRecordData[i]);
				}

				//暗号化する場合
				if (isEncrypt)
				{
					// The whole plain layout is handed to Encrypt, which prefixes its key table
					// and encrypts the rest.
					return Encrypt(mstr.ToArray());
				}
				else
				{
					return mstr.ToArray();
				}
			}
		}
		catch
		{
			Debug.Log("Catch Exception");
		}
		return null;
	}

	/// <summary>
	/// 暗号解除でデータ取得する
	/// </summary>
	public bool Deserialize(byte[] data ,bool setCourceID = false,bool isDecrypt = true)
	{
		// Header and data are staged in a temporary record and copied into this one with Set only
		// after the checks pass, so on any failure this record is unchanged. The stored version
		// must equal this record's VersionId, not Property's.
		try
		{
			byte[] decodeData = isDecrypt ? Decrypt(data) : data;
			if (decodeData == null)
			{
				return false;
			}
			using (var mstr = new MemoryStream(decodeData))
			{
				var reader = new BinaryReader(mstr);
				int rversion = reader.ReadInt32();
				if (rversion == VersionId)
				{

					int jsonLen	= reader.ReadInt32();
					string	jsonStr = new string(reader.ReadChars(jsonLen));
					// JsonUtility fills HeaderInfo by field name, so the JSON carries every header
					// field, including course id, record time and size.
					var loadInfo = JsonUtility.FromJson<ReplayRecord.HeaderInfo>(jsonStr);

					if(loadInfo != null)
					{
						ReplayRecord tmp = new ReplayRecord();
						tmp.Reset();

						tmp.SetHeaderInfo(loadInfo);
						// With no input data, the hash is not checked and only the header is
						// applied. Because tmp never received a time or size, Set also clears this
						// record's input data and sets its time and size to zero.
						if(loadInfo._inputRecordSize <= 0)
						{
							Set(tmp);
							// setCourceID exists because neither SetHeaderInfo nor Set copies the
							// course id.
							if( setCourceID )
							{
								SetCourceId( loadInfo._courceId );
							}
							return true;
						}
						// ReadBytes returns a shorter array if the stream ends early. Array.Copy
						// inside SetInputRecordData then throws, and the catch turns that into
						// false.
						tmp.SetInputRecordData(loadInfo._inputRecordTime, loadInfo._inputRecordSize, reader.ReadBytes(loadInfo._inputRecordSize), false);

                        //チェックサム確認して、問題なければセットする
                        byte[] hashChecker = new SHA256Managed().ComputeHash(tmp.GetInputRecordData());
						// The fresh hash covers the whole zero-padded buffer, exactly as
						// SetInputRecordData computes it, so it can be compared with the hash
						// carried in the JSON.
						if (checkHash(tmp.Info._hash, hashChecker))
						{
							Set(tmp);
							if (setCourceID)
							{
								SetCourceId(loadInfo._courceId);
							}

							return true;
						}
						else
						{
							Debug.Log("replay data hash error.");
						}
					}
					else
					{
						Debug.Log("replay data format error.");
					}
				}
				else
				{
					Debug.Log(string.Format("replay data version is old {0}!={1}", rversion, VersionId));
				}
			}
		}
		catch
		{
		}

		return false;
	}
	/// <summary>
	/// ハッシュのチェック
	/// </summary>
	private bool checkHash( byte[] hash1 , byte[] hash2 )
	{
		// Compares byte by byte; arrays of different lengths never match.
		if (hash1.Length != hash2.Length)
		{
			return false;
		}
		for (int i = 0; i < hash1.Length; ++i)
		{
			if(hash1[i] != hash2[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ゼロチェック
	/// </summary>
	private static bool checkZero(byte[] key)
	{
		foreach (var k in key)
		{
			if (k != 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// リプレイ情報を暗号化
	/// </summary>
	public byte[] Encrypt(byte[] data)
	{
		// Output is the 128-byte random table written as is, followed by RijndaelManaged
		// ciphertext with default mode and padding. The ciphertext holds the checksum length (4
		// bytes), the data length (4 bytes), the SHA-256 of the data, then the data. Key and IV
		// are cut from offsets 32 and 64 of the table, so Decrypt rebuilds them from the same
		// bytes. Any exception returns null.
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (RijndaelManaged aes = new RijndaelManaged())
				{
					// キーとIVを切り出す元のテーブル
					byte[] keyTable = new byte[128];
					byte[] copyKey = new byte[32];
					byte[] copyIv  = new byte[16];
					RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
					//キーとIVのチェック
					int errorGet = 0;
					// Draws a new table while checkZero reports the key bytes as zero, for up to
					// 10 draws. A nonzero key sets errorGet to 10, the increment makes it 11, and
					// the loop ends. Otherwise errorGet counts 1, 2 and so on up to 10, and the
					// last draw is used regardless.
					do
					{
						rng.GetBytes(keyTable);
						//32-63をキー、64-79をIVにする
						Array.Copy(keyTable, 32,copyKey, 0, 32);
						Array.Copy(keyTable, 64, copyIv, 0, 16);
						//キーのチェックだけはする
						bool isKeyError = checkZero(copyKey);
						if (!isKeyError)
						{
							errorGet = 10;
						}
						errorGet++;
					} while (errorGet < 10);//10回やっても無理だったらもう知らないわ
					aes.Key = copyKey;
					aes.IV = copyIv;

					//最初の128バイト分はキーテーブルになる
					memoryStream.Write(keyTable, 0, keyTable.Length);


					ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
					// Disposing the CryptoStream writes the final padded block and also closes
					// memoryStream. ToArray still works on a closed MemoryStream.
					using (CryptoStream csEncrypt = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
					{

						//チェックサムの取得、とりあえずSHA256を使って、アルゴリズムは分かりやすくてサイズが小さいやつならなんでもいい
						SHA256Managed sha256CheckSum = new SHA256Managed();
						byte[] checkSumBuffer = sha256CheckSum.ComputeHash(data);

						// The two lengths go through BitConverter here and are read back with
						// BitConverter.ToInt32 in Decrypt, so both ends use the platform's byte
						// order.
						csEncrypt.Write(BitConverter.GetBytes(checkSumBuffer.Length), 0, 4);
						csEncrypt.Write(BitConverter.GetBytes(data.Length), 0, 4);
						csEncrypt.Write(checkSumBuffer, 0, checkSumBuffer.Length);
						csEncrypt.Write(data, 0, data.Length);
					}
					encryptor.Dispose();

					return memoryStream.ToArray();
				}
			}
		}
		catch
		{
		}
		return null;

	}


	/// <summary>
	/// リプレイ情報を復号
	/// </summary>
	public byte[] Decrypt(byte[] readData)
	{
		// Reverses Encrypt. It rebuilds key and IV from the first 128 bytes, decrypts the two
		// lengths, reads the checksum and data, and returns the data only if its SHA-256 matches
		// the stored checksum. Short input, bad padding or a mismatch all give null.
		try
		{
			using (MemoryStream memoryStream = new MemoryStream(readData))
			{
				using (RijndaelManaged aes = new RijndaelManaged())
				{
					//128バイト読み込めることを確認する
					byte[] keyTable = new byte[128];
					int readCount = memoryStream.Read(keyTable, 0, keyTable.Length);

					//128バイト読み込めなかった場合はエラー
					if (readCount < 128)
					{
						throw new IOException("Bad Data");
					}
 
					//キーを取得する、32-63
					byte[] copyKey = new byte[32];
					byte[] copyIv = new byte[16];
					//抜き出す
					Array.Copy(keyTable, 32, copyKey, 0, 32);
					Array.Copy(keyTable, 64, copyIv,  0, 16);
					//セットする
					aes.Key = copyKey;
					aes.IV = copyIv;

					//ゼロチェックしとく
					bool isKeyError = checkZero(copyKey);

					ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
					using (CryptoStream csDecrypt = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
					{
						byte[] dataLen = new byte[8];
						int checkLen = csDecrypt.Read(dataLen, 0, dataLen.Length);
						if (checkLen < 8)
						{
							throw new IOException("Bad Data");
						}

						int checkSumLen = BitConverter.ToInt32(dataLen, 0);
						int dataLen32 = BitConverter.ToInt32(dataLen, 4);

						// Both lengths come from the decrypted bytes themselves. ReadBytes stops
						// at the end of the stream, so a truncated checksum comes back shorter and
						// fails the length test in checkHash.
						byte[] readSumData = new BinaryReader(csDecrypt).ReadBytes(checkSumLen);
						byte[] readData32 = new BinaryReader(csDecrypt).ReadBytes(dataLen32);


						//チェックサムの計算
						SHA256Managed sha256CheckSum = new SHA256Managed();
						byte[] checkSumBuffer = sha256CheckSum.ComputeHash(readData32);
						bool isCheckSumValid = checkHash(readSumData, checkSumBuffer);

						// isKeyError only adds a log line; whether data is returned depends on the
						// checksum alone.
						if (isKeyError)
						{
							Debug.Log("cheating");
						}

						if (isCheckSumValid)
						{
							decryptor.Dispose();
							return readData32;
						}
						else
						{
							decryptor.Dispose();
							return null;
						}
					}
				}
			}
		}
		catch
		{
		}
		return null;

	}
}
