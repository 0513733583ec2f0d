/*
 * Holds one player's settings (SaveProperty) and replay collection (SaveReplay), and moves them to
 * and from storage through the asynchronous ASyncSave and ASyncLoad requesters. Init must run
 * first, because it creates the builder and both data objects that the save and load paths use.
 * Each request attaches this object's lowercase relay methods to a fresh requester, and those
 * relays re-raise the matching public events; loaded bytes arrive later in onLoaded,
 * onReplayLoaded or onReplayPackLoaded. Settings go through the builder's serializer into
 * AutoSave/SaveData.dat, while a replay pack is written as a clear random seed followed by a
 * Rijndael-encrypted, SHA-256-checked body.
 */
namespace UserInfo
{
    using System.IO;
    using GaltaRio;
    using MisaRel;
    using System.Security.Cryptography;
    using System.Linq;
    using UnityEngine;
    public class UserProfile
    {
        /// <summary>
        /// Signature of OnReplayDeserializeError, which carries no arguments. It is raised at the
        /// end of onReplayLoaded whenever a handler is subscribed.
        /// </summary>
        public delegate void onReplayDeserializeError();

        /// <summary>
        /// 設定値保存失敗
        /// </summary>
        public event ASyncSave.OnError OnSaveError;

        /// <summary>
        /// 設定値保存完了
        /// </summary>
        public event ASyncSave.OnSaved OnSaved;

        /// <summary>
        /// 設定値保存キャンセル
        /// </summary>
        public event ASyncSave.OnSaveCanceled OnSaveCanceled;

        /// <summary>
        /// 設定値読み込みエラー
        /// </summary>
        public event ASyncLoad.OnError OnLoadError;

        /// <summary>
        /// 設定値読み込み成功応答
        /// </summary>
        public event ASyncLoad.OnLoaded OnLoaded;

        /// <summary>
        /// 設定値読み込みキャンセル
        /// </summary>
        public event ASyncLoad.OnLoadCanceled OnLoadCanceled;

        /// <summary>
        /// リプレイデータ保存失敗
        /// </summary>
        public event ASyncSave.OnError OnReplaySaveError;

        /// <summary>
        /// リプレイデータ保存完了
        /// </summary>
        public event ASyncSave.OnSaved OnReplaySaved;

        /// <summary>
        /// リプレイデータ保存キャンセル
        /// </summary>
        public event ASyncSave.OnSaveCanceled OnReplaySaveCanceled;

        /// <summary>
        /// リプレイデータ読み込みエラー
        /// </summary>
        public event ASyncLoad.OnError OnReplayLoadError;

        /// <summary>
        /// リプレイデータ読み込み応答
        /// </summary>
        public event ASyncLoad.OnLoaded OnReplayLoaded;

        /// <summary>
        /// リプレイデータ読み込みキャンセル
        /// </summary>
        public event ASyncLoad.OnLoadCanceled OnReplayLoadCanceled;

        /// <summary>
        /// リプレイデータ復号化エラー
        /// </summary>
        public event onReplayDeserializeError OnReplayDeserializeError;

        /// <summary>
        /// 設定値管理
        /// </summary>
        public SaveProperty saveProperty { get; private set; }

        /// <summary>
        /// リプレイデータ管理
        /// </summary>
        public SaveReplay saveReplay { get; private set; }

        /// <summary>
        /// ユーザーネーム
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Source of the serializer and file streams, and null until Init runs. SaveProperty2,
        /// LoadProperty2 and LoadProperty check for null and then do nothing, returning false where
        /// they return a value.
        /// </summary>
        private IPlatformBuilder builder;

        /// <summary>
        /// Leaves every member unset. Call Init or Init(username) before any save or load, since
        /// saveReplay and builder stay null until then.
        /// </summary>
        public UserProfile()
        {
        }

        /// <summary>
        /// Rebuilds all state through Init(), which also puts the name back to "DefaultUser". A
        /// name given to Init(username) therefore does not survive a reset.
        /// </summary>
        public void Reset()
        {
            this.Init();
        }

        /// <summary>
        /// ランキング
        /// </summary>
        public BaseRanking Ranking
        {
            // Read from PlatformManageObject on each access rather than stored here; the other
            // platform properties below work the same way.
            get { return PlatformManageObject.Ranking; }
        }

        /// <summary>
        /// プレゼンス
        /// </summary>
        public BasePresence Presence
        {
            get { return PlatformManageObject.Presence; }
        }

        /// <summary>
        /// 実績
        /// </summary>
        public BaseAchievement Achievement
        {
            get { return PlatformManageObject.Achievement; }
        }

        public BaseHeroStats HeroStats
        {
            get { return PlatformManageObject.HeroStats; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {

            // Fresh objects replace whatever was loaded before, so unsaved settings and replays
            // are discarded.
            this.saveProperty = new SaveProperty();
            this.builder = new PlatformBuilder();

            this.saveReplay = new SaveReplay();
            this.name = "DefaultUser";
        }

        /// <summary>
        /// ユーザーネーム指定で
        /// 初期化
        /// </summary>
        /// <param name="username"></param>
		public void Init(string username)
		{

			// Same as Init() except for the name, which also decides the file LoadProperty reads
			// (name + ".json").
			this.saveProperty = new SaveProperty();
            this.builder = new PlatformBuilder();

			this.saveReplay = new SaveReplay();
			this.name = username;
		}

        #region 設定ファイルのロード、セーブ

        /// <summary>
        /// 設定値保存失敗応答
        /// </summary>
        /// <param name="message"></param>
        public void onSaveError(FileMessage message)
        {
            // Relays an ASyncSave notification to the public event. With no subscriber the
            // notification is dropped; the other relay methods follow the same pattern.
            if (this.OnSaveError != null)
            {
                this.OnSaveError(message);
            }
        }

        /// <summary>
        /// 設定値保存キャンセル応答
        /// </summary>
        public void onSaveCanceled()
        {
            if (this.OnSaveCanceled != null)
            {
                this.OnSaveCanceled();
            }
        }

        /// <summary>
        /// 設定値保存完了応答
        /// </summary>
        public void onSaved()
        {
            if (this.OnSaved != null)
            {
                this.OnSaved();
            }
        }

        /// <summary>
        /// 設定値保存
        /// </summary>
        /// <returns></returns>
        public bool SaveProperty2()
        {
            try
            {
                // Before Init the builder is null, and the method returns false without touching
                // storage.
                if (this.builder != null)
                {
                    // Serializing into memory first means a serializer failure throws here. The
                    // catch swallows it and the method returns false before any file request is
                    // made.
                    using (var stream = new MemoryStream())
                    {
                        var s = this.builder.CreateSaveLoadProperty();
                        s.Save(stream, this.saveProperty);

                        var data = stream.ToArray();

                        // Same fixed location as LoadProperty2, so the two must change together.
                        var filepath = new FilePath();
                        filepath.directoryName = "AutoSave";
                        filepath.fileName = "SaveData.dat";
						
						//Save クラス使わずに非同期保存処理
						var saver = new ASyncSave();
                        // A new ASyncSave is created per call, so these handlers belong to this
                        // request only. The returned bool comes straight from RequestSave, and the
                        // write's outcome is reported later through the relays.
                        saver.onError += onSaveError;
                        saver.onSaved += onSaved;
                        saver.onSaveCanceled += onSaveCanceled;

                        return saver.RequestSave(filepath, data, false);
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// 設定値ロード
        /// </summary>
        public void onLoadError(FileMessage message)
        {
            if (this.OnLoadError != null)
            {
                this.OnLoadError(message);
            }
        }

        /// <summary>
        /// 設定値読み込みキャンセル
        /// </summary>
        public void onLoadCanceled()
        {
            if (this.OnLoadCanceled != null)
            {
                this.OnLoadCanceled();
            }
        }

        /// <summary>
        /// 設定値読み込み成功
        /// </summary>
        /// <param name="data"></param>
        public void onLoaded(byte[] data)
        {
            // Runs when the async load finishes. The bytes are parsed with the same
            // SaveLoadProperty kind that SaveProperty2 used to write them.
            try
            {
                using (var stream = new System.IO.MemoryStream(data))
                {
                    var s = this.builder.CreateSaveLoadProperty();
                    var result = s.Load(stream);
                    // A null parse result and any exception both fall through to OnLoadError with
                    // a FileBrokenMessage, and the current saveProperty stays unchanged.
                    if (result != null)
                    {
                        this.saveProperty = result;
                        if (this.OnLoaded != null)
                        {
                            // Subscribers receive the raw file bytes, not the parsed settings;
                            // read saveProperty for those.
                            this.OnLoaded(data);
                        }

                        return;
                    }
                }
            }
            catch
            {
            }

            //ロード処理失敗
            if (this.OnLoadError != null)
            {
                this.OnLoadError(new FileBrokenMessage());
            }
        }

        public bool LoadProperty2()
        {
            if (this.builder != null)
            {
                var filepath = new FilePath();
                filepath.directoryName = "AutoSave";
                filepath.fileName = "SaveData.dat";


                // Results go to onLoaded, which replaces saveProperty only after a successful
                // parse.
                var loader = new ASyncLoad();
                loader.onError += onLoadError;
                loader.onLoadCanceled += onLoadCanceled;
                loader.onLoaded += this.onLoaded;

                return loader.RequestLoad(filepath, false);
            }

            return false;
        }

        public void LoadProperty()
        {
            if (this.builder != null)
            {
                try
                {
                    // Reads a file named after the user through the builder's stream rather than
                    // the async loader; for example, name "DefaultUser" gives "DefaultUser.json".
                    using (var stream = this.builder.CreateStreamAsLoad(this.name + ".json"))
                    {
                        var s = this.builder.CreateSaveLoadProperty();
                        var result = s.Load(stream);

                        // A null result keeps the existing settings. Exceptions are only logged,
                        // so callers get no failure signal.
                        if (result != null)
                        {
                            this.saveProperty = result;
                        }
                    }
                }
                catch
                {
                    Debug.Log("exception");
                }
            }
        }

        #endregion

        #region リプレイデータ

        /// <summary>
        /// リプレイデータ保存失敗応答
        /// </summary>
        /// <param name="message"></param>
        public void onReplaySaveError(FileMessage message)
        {
            if (this.OnReplaySaveError != null)
            {
                this.OnReplaySaveError(message);
            }
        }

        /// <summary>
        /// リプレイデータ保存キャンセル
        /// </summary>
        public void onReplaySaveCanceled()
        {
            if (this.OnReplaySaveCanceled != null)
            {
                this.OnReplaySaveCanceled();
            }
        }

        /// <summary>
        /// リプレイデータ保存成功
        /// </summary>
        public void onReplaySaved()
        {
            if (this.OnReplaySaved != null)
            {
                this.OnReplaySaved();
            }
        }

        /// <summary>
        /// リプレイデータ保存
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool SaveReplay(uint index)
        {
            // The index is stored on saveReplay before the lookup, so it changes even when no
            // record exists and the method returns false.
            this.saveReplay.SaveLoadIndex = index;

            ReplayRecord r = this.saveReplay.GetSaRecordByIndex(index);
            // A missing record or null serialized data returns false without raising any save
            // event.
            if (r != null)
            {
                var data = r.Serialize(true);

                if (data != null)
                {
                    var filepath = new FilePath();
                    // Directory and file name are derived from the record by saveReplay;
                    // LoadReplay uses the same two calls, so a matching record resolves to the
                    // same path.
                    filepath.directoryName = this.saveReplay.GetDirectoryName(r);
                    filepath.fileName = this.saveReplay.GetFileName(r, true);

                    // Save クラス使わずに非同期保存処理
                    var saver = new ASyncSave();
                    saver.onError += onReplaySaveError;
                    saver.onSaved += onReplaySaved;
                    saver.onSaveCanceled += onReplaySaveCanceled;

                    return saver.RequestSave(filepath, data, false);
                }
            }

            return false;

        }

        /// <summary>
        /// Returns true when every byte is zero, and also for an empty array.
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
        /// Builds the replay pack: 128 random seed bytes in the clear, then an encrypted body
        /// holding a 4-byte hash length, a 4-byte data length, the SHA-256 hash and the serialized
        /// replays. Key and IV are cut from the seed, so the file carries what DecryptReplayBytes
        /// needs. Example: 1000 serialized bytes give a 1040-byte plaintext, which PKCS7 padding
        /// grows to 1056, making a 1184-byte file.
        /// </summary>
        private byte[] EncryptedBytes()
        {
            using (var stream = new MemoryStream())
            {

                var rijndael = new RijndaelManaged();
                var seed = new byte[128];

                var key = new byte[32];
                var iv = new byte[16];
                var rng = new RNGCryptoServiceProvider();
                int checkcount = 0;

                // Draws a new seed until the 32 key bytes are not all zero, with at most ten
                // draws. A non-zero key sets checkcount to 10, so the following increment ends the
                // loop.
                do
                {
                    rng.GetBytes(seed);

                    // The key is seed bytes 32–63 and the IV is bytes 64–79. DecryptReplayBytes
                    // slices the same offsets, so the two must stay in step.
                    System.Array.Copy(seed, 32, key, 0, 32);
                    System.Array.Copy(seed, 64, iv, 0, iv.Length);

                    var check = checkZero(key);

                    if (!check)
                    {
                        checkcount = 10;
                    }

                    checkcount++;
                } while (checkcount < 10);

                rijndael.Key = key;
                rijndael.IV = iv;

                // The seed is written before the CryptoStream wraps the stream, so it stays
                // unencrypted at the front of the file.
                stream.Write(seed, 0, seed.Length);

                var encryptor = rijndael.CreateEncryptor();

                using (var encrund_out = new MemoryStream())
                {

                    using (var encrund = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                    {
                        // The replays are serialized fully into a separate buffer first, because
                        // their hash and length must be written ahead of them.
                        this.saveReplay.writeToStream(encrund_out);
                        encrund_out.Close();

                        var serialize_out = encrund_out.ToArray();

                        var hasher = new SHA256Managed();
                        var serialize_hash = hasher.ComputeHash(serialize_out);

                        // Lengths are written in the platform byte order by BitConverter and read
                        // back the same way. The hash length is always 32 for SHA-256.
                        encrund.Write(System.BitConverter.GetBytes(serialize_hash.Length), 0, 4);
                        encrund.Write(System.BitConverter.GetBytes(serialize_out.Length), 0, 4);

                        encrund.Write(serialize_hash, 0, serialize_hash.Length);
                        encrund.Write(serialize_out, 0, serialize_out.Length);
                        // Closing the CryptoStream writes the final padded block and closes stream
                        // too. MemoryStream.ToArray still returns the contents after closing.
                        encrund.Close();

                        stream.Close();

                        return stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Writes all replays as one encrypted file at the location saveReplay gives for a null
        /// record; LoadReplayPack reads the same path.
        /// </summary>
        public bool SaveReplayPack()
        {
            var filepath = new FilePath();
            filepath.directoryName = this.saveReplay.GetDirectoryName(null);
            filepath.fileName = this.saveReplay.GetFileName(null, true);

            // Save クラス使わずに非同期保存処理
            var saver = new ASyncSave();
            saver.onError += onReplaySaveError;
            saver.onSaved += onReplaySaved;
            saver.onSaveCanceled += onReplaySaveCanceled;

            // Encryption runs after the handlers are attached and before the request. An exception
            // from it propagates to the caller.
            var data = this.EncryptedBytes();
            if (data == null)
            {
                return false;
            }

            // Returns true once the request is issued, whatever RequestSave reports. The write's
            // outcome arrives through the replay save relays.
            saver.RequestSave(filepath, data, false);
            return true;
        }

        /// <summary>
        /// リプレイデータ読み込み成功応答
        /// </summary>
        /// <param name="data"></param>
        public void onReplayLoaded(byte[] data)
        {
            // md5 
            var md5 = System.Security.Cryptography.MD5.Create().ComputeHash(new System.IO.MemoryStream(data));
            // Formats the MD5 of the loaded bytes as lowercase hex without dashes for the log and
            // CallCheck; for example, bytes 0A-FF become "0aff".
            string result = System.BitConverter.ToString(md5).ToLower().Replace("-", string.Empty);
            Debug.Log(result);
            CallCheck.Send(System.Reflection.MethodBase.GetCurrentMethod().Name + " hash = " + result);

            // The loaded bytes are not parsed here. The method ends by raising
            // OnReplayDeserializeError whenever a handler is subscribed.
            if (this.OnReplayDeserializeError != null)
            {
                this.OnReplayDeserializeError();
            }
        }

        /// <summary>
        /// リプレイデータ読み込み
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool LoadReplay(uint index)
        {
            CallCheck.Send(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // As in SaveReplay, the index is recorded first, and the same directory and file name
            // rules locate the record's file.
            this.saveReplay.SaveLoadIndex = index;

            ReplayRecord r = this.saveReplay.GetSaRecordByIndex(index);

            FilePath filepath = new FilePath();
            filepath.directoryName = this.saveReplay.GetDirectoryName(r);
            filepath.fileName = this.saveReplay.GetFileName(r, true);

            var loader = new ASyncLoad();
            loader.onError += onReplayLoadError;
            loader.onLoadCanceled += onReplayLoadCanceled;
            // Loaded bytes go to onReplayLoaded, not to DecryptReplayBytes.
            loader.onLoaded += this.onReplayLoaded;

            return loader.RequestLoad(filepath, false);
        }

        /// <summary>
        /// リプレイデータ読み込みエラー応答
        /// </summary>
        /// <param name="message"></param>
        public void onReplayLoadError(FileMessage message)
        {
            if (this.OnReplayLoadError != null)
            {
                this.OnReplayLoadError(message);
            }
        }

        /// <summary>
        /// リプレイデータ読み込みキャンセル
        /// </summary>
        public void onReplayLoadCanceled()
        {
            if (this.OnReplayLoadCanceled != null)
            {
                this.OnReplayLoadCanceled();
            }
        }

        /// <summary>
        /// Reverses EncryptedBytes. It takes key and IV from the clear seed, decrypts and bounds
        /// the length header, reads hash and data, and installs the parsed replays only when the
        /// SHA-256 of the data equals the stored hash. Any failure, whether thrown or a mismatch,
        /// ends in OnReplayLoadError with a FileBrokenMessage, and saveReplay is then left as it
        /// was.
        /// </summary>
        private void DecryptReplayBytes(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    var rijndael = new RijndaelManaged();

                    var seed = new byte[128];
					
                    var read = stream.Read(seed, 0, seed.Length);
                    // A MemoryStream returns all available bytes in one Read, so fewer than 128
                    // means the data is too short to hold the seed.
                    if(read < 128)
                    {
                        throw new IOException("Bad Data");
                    }

                    var key = new byte[32];
                    var iv = new byte[16];

					//キー参照ポイント
                    System.Array.Copy(seed, 32, key, 0, 32);
                    System.Array.Copy(seed, 64, iv, 0, iv.Length);

                    rijndael.Key = key;
                    rijndael.IV = iv;

                    // This result only decides whether a log line is written after decryption; it
                    // never stops the load.
                    var check = checkZero(key);

					//復号
                    var decryptor = rijndael.CreateDecryptor();

					//データへのアクセスを復号に対して有効化
                    using (var decrypt = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    {
                        var numbers = new byte[4 + 4];

                        // Exceptions from the decrypting reads land in the catch, just like the
                        // explicit "Bad Data" throws.
                        var count = decrypt.Read(numbers, 0, numbers.Length);
                        if(count < 8)
                        {
                            throw new IOException("Bad Data");
                        }

                        // Example: a header written by EncryptedBytes for 1000 data bytes decodes
                        // to hash_length 32 and data_length 1000.
                        var hash_length = System.BitConverter.ToInt32(numbers, 0);
                        var data_length = System.BitConverter.ToInt32(numbers, 4);

						//ハッシュ長さ検査
                        if (hash_length < 0)
                        {
                            throw new IOException("Bad Data");
                        }

						//適正値越え検査
                        const int maxhash_length = 64;
                        // The length limits stop a corrupt header from making huge arrays; 64 is
                        // above the 32 bytes SHA-256 gives. The two bounds do not fully check the
                        // hash: a length of 0 gives an empty hash, which never matches, since
                        // SHA-256 always has 32 bytes.
                        if (hash_length > maxhash_length)
                        {
                            throw new IOException("Bad Data");
                        }

						//データ長チェック
                        if (data_length < 0)
                        {
                            throw new IOException("Bad Data");
                        }

						//データ量制限チェック (最大 128MB)
                        const int maxdata_length = 128 * 1024 * 1024;
                        // The cap of 134217728 bytes limits the buffer ReadBytes allocates when
                        // the stored length is corrupt.
                        if (data_length > maxdata_length)
                        {
                            throw new IOException("Bad Data");
                        }

                        // ReadBytes returns fewer bytes than asked when the decrypted stream ends
                        // early; the two length checks below turn that into a failure.
                        var hash = new BinaryReader(decrypt).ReadBytes(hash_length);
                        var out_data = new BinaryReader(decrypt).ReadBytes(data_length);

						//ハッシュをリードできているか
                        var readhash = hash.Length;
                        if (readhash != hash_length)
                        {
                            throw new IOException("Bad Data");
                        }

						//データをリードできているか
                        var readdata = out_data.Length;
                        if (readdata != data_length)
                        {
                            throw new IOException("Bad Data");
                        }

                        var hasher = new SHA256Managed();
                        // The hash is compared only after temp has been parsed, so a parse
                        // exception fails the load the same way a mismatch does.
                        var check_hash = hasher.ComputeHash(out_data);
						
                        if (check)
                        {
                            UnityEngine.Debug.Log("cheating");
                        }

                        using (var datastream = new System.IO.MemoryStream(out_data))
                        {
                            SaveReplay temp = new SaveReplay();
                            temp.readFromStream(datastream);
							
							//データ差異チェック
                            var result = hash.SequenceEqual(check_hash);
                            // Only a match replaces saveReplay. On a mismatch, control leaves the
                            // using blocks and reaches the error event below.
                            if(result)
                            {
								//チェックOK
                                this.saveReplay = temp;
                                if (this.OnReplayLoaded != null)
                                {
                                    // Subscribers receive the encrypted file bytes, not the
                                    // decrypted replay data.
                                    this.OnReplayLoaded(data);
                                }
                                return;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            //ロード処理失敗
            if (this.OnReplayLoadError != null)
            {
                this.OnReplayLoadError(new FileBrokenMessage());
            }

        }

        /// <summary>
        /// Logs the MD5 of the raw pack bytes, then hands them to DecryptReplayBytes, which raises
        /// OnReplayLoaded or OnReplayLoadError.
        /// </summary>
        public void onReplayPackLoaded(byte[] data)
        {
            // md5 
            var md5 = System.Security.Cryptography.MD5.Create().ComputeHash(new System.IO.MemoryStream(data));
            string result = System.BitConverter.ToString(md5).ToLower().Replace("-", string.Empty);
            Debug.Log(result);
            CallCheck.Send(System.Reflection.MethodBase.GetCurrentMethod().Name + " md5 = " + result);

            this.DecryptReplayBytes(data);
        }

        /// <summary>
        /// Uses the same null-record path as SaveReplayPack, so it finds the file that method
        /// wrote.
        /// </summary>
        public bool LoadReplayPack()
        {
            FilePath filepath = new FilePath();
            filepath.directoryName = this.saveReplay.GetDirectoryName(null);
            filepath.fileName = this.saveReplay.GetFileName(null, true);

            var loader = new ASyncLoad();
            loader.onError += onReplayLoadError;
            loader.onLoadCanceled += onReplayLoadCanceled;
            loader.onLoaded += this.onReplayPackLoaded;

            return loader.RequestLoad(filepath, false);
        }

        #endregion R
    }
}
