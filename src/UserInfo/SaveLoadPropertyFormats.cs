/*
 * Four ways to turn a SaveProperty into bytes on a stream and back, each a SaveLoadProperty with
 * Load and Save: a binary formatter, indented JSON text, XML, and an encrypted JSON form. The
 * encrypted form reuses the JSON class to make its payload, then writes a 128-byte random seed
 * unencrypted, followed by a Rijndael-encrypted block holding two lengths, a SHA-256 hash and the
 * JSON. LoadTarget reads the same fields in the same order, takes the key and IV back out of the
 * seed, and returns the property only when the stored hash matches the decrypted JSON.
 */
namespace UserInfo
{
	using UnityEngine;
	using System.IO;
	using System.Security.Cryptography;
	using System;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// バイナリ形式の設定値ファイルのシリアライザ、デシリアライザ
    /// </summary>
    internal class BinarytSaveLoadProperty : SaveLoadProperty
    {
        public BinarytSaveLoadProperty()
        {
        }

        public SaveProperty Load(Stream stream)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            var result = formatter.Deserialize(stream);

            // The as-cast gives null, not an exception, when the stream holds an object of some
            // other type.
            return result as SaveProperty;
        }

        public void Save(Stream stream, SaveProperty property)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, property);
        }
    }


    /// <summary>
    /// JSON 形式の設定値ファイルのシリアライザ、デシリアライザ  テキスト形式
    /// </summary>
    internal class JsonSaveLoadProperty : SaveLoadProperty
    {
        public JsonSaveLoadProperty()
        {
        }

        public SaveProperty Load(Stream stream)
        {
            // Filling a fresh SaveProperty means fields absent from the JSON keep their default
            // values instead of failing the load.
            var result = new SaveProperty();
            // Disposing the reader also closes the stream the caller passed in.
            using (var reader = new StreamReader(stream))
            {
                var text = reader.ReadToEnd();
                JsonUtility.FromJsonOverwrite(text, result);
            }

            return result;
        }

        public void Save(Stream stream, SaveProperty property)
        {
            // true asks for indented output; disposing the writer flushes the text and closes the
            // stream passed in, so nothing more can be written to it afterwards.
            var text = JsonUtility.ToJson(property, true);
            using (var writer = new StreamWriter(stream))
            {
                writer.WriteLine(text);
            }
        }
    }


    /// <summary>
    /// XML 形式の設定値ファイルのシリアライザ、デシリアライザ
    /// </summary>
    internal class XMLSaveLoadProperty : SaveLoadProperty
    {
        public XMLSaveLoadProperty()
        {
        }

        public SaveProperty Load(Stream stream)
        {
            Type[] types = null;
            var serializer = new XmlSerializer(typeof(SaveProperty), types);
            var settings = new XmlReaderSettings();
            // A document carrying a DTD makes the reader throw, and with no resolver nothing
            // outside the stream is fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (var reader = XmlReader.Create(stream, settings))
            {
                var result = serializer.Deserialize(reader);

                return result as SaveProperty;
            }
        }

        public void Save(Stream stream, SaveProperty property)
        {
            Type[] types = null;
            var serializer = new XmlSerializer(typeof(SaveProperty), types);
            serializer.Serialize(stream, property);
        }
    }

    [System.Serializable]
    public class EncryptedDDP_JsonSaveLoadProperty
    {
        public EncryptedDDP_JsonSaveLoadProperty()
        {
        }

        /// <summary>
        /// プロパティのバイト排列化
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private byte[] propertyBytes(SaveProperty target)
        {
            var js = new JsonSaveLoadProperty();

			//シリアライズ
            using (var stream = new System.IO.MemoryStream())
            {

                js.Save(stream, target);

                // Closing first does no harm: ToArray still returns the whole contents of a closed
                // MemoryStream, and the JSON writer has already closed it anyway.
                stream.Close();

                var result = stream.ToArray();

                return result;
            }
        }

        /// <summary>
        /// プロパティの作成
        /// </summary>
        /// <param name="data">保存領域のデータを流し込む</param>
        /// <returns></returns>
        private SaveProperty loadProperty(byte[] data)
        {
            JsonSaveLoadProperty js = new JsonSaveLoadProperty();

            using (var stream = new System.IO.MemoryStream(data))
            {
                var result = js.Load(stream);
                return result;
            }
        }

        /// <summary>
        /// キーがNullか
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool checkzero(byte[] key)
        {
            // True only when every byte is zero; an empty array also gives true.
            foreach (var k in key)
            {
                //一つのデータも入っていなかったらNull
                if (k != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ストリーム出力
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="saveProperty"></param>
        public void SaveTarget(System.IO.Stream stream, SaveProperty saveProperty)
        {
			// Rijndael暗号化標準
            var rijndael = new RijndaelManaged();

			//128バイトの領域を用意し、32～63番目(32バイト)がキーで、64～79番目(16バイト)がiv。
            var seed = new byte[128];
            // The key is taken from seed bytes 32 to 63 and the IV from bytes 64 to 79; the other
            // seed bytes are written out but never read back.
            var key = new byte[32];
            var iv = new byte[16];

			// 乱数生成器の作成
            var rng = new RNGCryptoServiceProvider();
			// Loop trace: a draw whose key has a non-zero byte sets checkcount to 10, the
			// increment makes it 11 and the loop ends. Only all-zero keys cause another draw, and
			// after ten such draws the last one is kept.
			var checkcount = 0;
            
			//キー、Ivから生成する乱数がNullか検査し10回試行
			do
            {
                //乱数を生成し、初期値にセットする
                rng.GetBytes(seed);

                //キーをセット
                System.Array.Copy(seed, 32, key, 0, 32);
                //iv
                System.Array.Copy(seed, 64, iv, 0, iv.Length);

                //キーの乱数がゼロか検査
                var check = checkzero(key);
                
				//キーが作成できていれば、このループを抜ける
                if(!check)
                {	//10回以下でNull検査パス
					checkcount = 10;
                }

                checkcount++;
            } while (checkcount < 10);

            // A 32-byte key gives a 256-bit key, and the 16-byte IV matches the default 128-bit
            // block size.
            rijndael.Key = key;
            rijndael.IV = iv;

			//暗号乱数初期値(128バイト)をストリームに流し込む
            stream.Write(seed, 0, seed.Length);

            //encryptor 作成
			var encryptor = rijndael.CreateEncryptor();


			// 暗号化
			// CryptoStreamで暗号化し、渡されたstreamに出力する
			using (var encrund = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
            {
				//プロパティをシリアライズ、バイナリ配列にする
                byte[] propByte = propertyBytes(saveProperty);

				// ハッシュ SHA256
				var hasher = new SHA256Managed();
                var hash = hasher.ComputeHash(propByte);

				// Both lengths are 4-byte BitConverter ints in the machine's byte order. Example:
				// 500 bytes of JSON give 4 + 4 + 32 + 500 = 540 plaintext bytes before padding.
				encrund.Write(System.BitConverter.GetBytes(hash.Length), 0, 4);
                encrund.Write(System.BitConverter.GetBytes(propByte.Length), 0, 4);

                encrund.Write(hash, 0, hash.Length);
                // Leaving the using block disposes the CryptoStream, which writes the final padded
                // block; without that step the end of the data would be missing.
                encrund.Write(propByte, 0, propByte.Length);
            }

        }

        public SaveProperty LoadTarget(System.IO.Stream stream)
        {
            var rijndael = new RijndaelManaged();

            var seed = new byte[128];
			//暗号乱数初期化値読み取り
            var read = stream.Read(seed, 0, seed.Length);
            // Fewer than 128 bytes means the file cannot hold its key and IV.
            if(read < 128)
            {
                throw new IOException("Bad Data");
            }

			// キー、Ivの読み取り
            var key = new byte[32];
            var iv = new byte[16];

			//キー、Ivの割り当て
            System.Array.Copy(seed, 32, key, 0, 32);
            System.Array.Copy(seed, 64, iv, 0, iv.Length);

            // These are the same offsets SaveTarget uses, so only streams it wrote decrypt
            // correctly.
            rijndael.Key = key;
            rijndael.IV = iv;

			//キーの中身が空かチェック
            var check = checkzero(key);
            // check only decides the log message further down; the load goes on either way.
            var decryptor = rijndael.CreateDecryptor();

			//復号
            using (var decrypt = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
            {
                var numbers = new byte[4 + 4];

				// ハッシュ長さとデータ長さを読む込み
                var count = decrypt.Read(numbers, 0, numbers.Length);
                // Fewer than 8 decrypted bytes cannot hold the two length fields.
                if (count < 8)
                {
                    throw new IOException("Bad Data");
                }

                var hash_length = System.BitConverter.ToInt32(numbers, 0);
                var data_length = System.BitConverter.ToInt32(numbers, 4);

                // 32 is the SHA-256 size that SaveTarget writes.
                if (hash_length != 32)
                {
                    throw new IOException("Bad Data");
                }

                if (data_length < 0)
                {
                    throw new IOException("Bad Data");
                }

                // 128 * 1024 * 1024 = 134,217,728 bytes, a cap that keeps a corrupt length from
                // forcing a huge ReadBytes allocation.
                if(data_length > 128 * 1024 * 1024)
                {
                    throw new IOException("Bad Data");
                }

                var hash = new BinaryReader(decrypt).ReadBytes(hash_length);
                var out_data = new BinaryReader(decrypt).ReadBytes(data_length);

				//ハッシュを読みとる
                var readhash = hash.Length;
                // ReadBytes returns a shorter array at the end of the stream, so a truncated file
                // is caught here rather than by the hash.
                if(readhash != hash_length)
                {
                    throw new IOException("Bad Data");
                }

				//データを読みとる
                var readdata = out_data.Length;
                if (readdata != data_length)
                {
                    throw new IOException("Bad Data");
                }

				//ハッシュ検査のため、読みとったデータを再度ハッシュとする
                var hasher = new SHA256Managed();
                var check_hash = hasher.ComputeHash(out_data);

				//読みとったデータでプロパティを作成
                var p = loadProperty(out_data);

                // The JSON is parsed before this comparison, so malformed JSON throws even when
                // the hash would not have matched.
                var result = hash.SequenceEqual(check_hash);
                if (check)
                {
                    UnityEngine.Debug.Log("cheating");
                }

				//ハッシュ検査の結果がOKであれば、プロパティを返す
                if (result)
                {
                    UnityEngine.Debug.Log("load success");
                    return p;
                }

                // A hash mismatch gives null rather than an exception, so callers must handle both
                // null and IOException.
                return null;
            }
        }
    }

    /// <summary>
    /// 暗号化 JSON 形式の設定値ファイルのシリアライザ、デシリアライザ
    /// </summary>
    internal class DDPSaveLoadPropertyEncryptedJSON : SaveLoadProperty
    {
        /// <summary>
        /// Every call is handed to this one instance; it keeps no state between calls.
        /// </summary>
        private EncryptedDDP_JsonSaveLoadProperty encryptedDDP;

        public DDPSaveLoadPropertyEncryptedJSON()
        {
            this.encryptedDDP = new EncryptedDDP_JsonSaveLoadProperty();
        }

        public SaveProperty Load(Stream stream)
        {
            return this.encryptedDDP.LoadTarget(stream);
        }

        public void Save(Stream stream, SaveProperty property)
        {
            this.encryptedDDP.SaveTarget(stream, property);
        }
    }
}
