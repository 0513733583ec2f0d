/*
 * Sample save container for Unity serialization that also holds the game and option records. Flags
 * live in a Dictionary keyed by FlagKey, which the serializer does not store. OnBeforeSerialize
 * therefore copies the flags into parallel keys and values lists, and OnAfterDeserialize zips the
 * lists back into the dictionary. Each flag is tri-state and stored as an int: 0 means unset,
 * positive means true and negative means false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// セーブプロパティの例です
namespace UserInfo
{
	[System.Serializable]
	public class SaveProperty : ISerializationCallbackReceiver
	{
		[SerializeField]
		List<FlagKey> keys;
		[SerializeField]
		List<int> values;

		Dictionary<FlagKey, int> flags;

		//privateとかで保存しないフィールドには、シリアライズの命令がかかっていないと保存されないので、
		//保存したい場合は[SerializeField]を付けてくださいねー
		[SerializeField]
		private  int _samplePrivateInt;

		// POD以外はシリアライズ可能
		public string sampleStringProperty;

		//手動でnullにしとけば、OnDeserialize時にもnull変えることも可能
		public string nullString;

		//配列やリストも可能
		public SampleSaveStruct[] sampleStructArray;
		public SampleSaveClass[] sampleClassArray;
		public List<SampleSaveClass> classArrayList;

		// システムセーブデータ
		[SerializeField]
		private GameRecords					_gameRecords;
		[SerializeField]
		private OptionRecords				_optionRecords;
		/// コンストラクタ
		public SaveProperty()
		{
			// Every FlagKey value starts at 0, meaning unset, so getFlag finds each key before
			// anything is loaded.
			flags = new Dictionary<FlagKey, int>();
			foreach (FlagKey f in System.Enum.GetValues(typeof(FlagKey)))
			{
				flags.Add(f, 0);
			}

			//初期化付きフィールドは初期化されます
			_gameRecords				= new GameRecords();
			_optionRecords				= new OptionRecords();

			//初期値が入っているフィールドは初期値ありで動きます
			//(インスペクタからは見えない、UnityNativeならではの利点カコイイ)
			sampleClassArray = new SampleSaveClass[]{new SampleSaveClass(555, "test"), new SampleSaveClass(666, "dummy"), new SampleSaveClass(12, null), null, null };

			//配列サイズは自動では変わりませんので、動作検証するなら先にsetしておいてください。
			sampleStructArray = new SampleSaveStruct[5];
		}

		public void OnBeforeSerialize()
		{
			keys = new List<FlagKey>(flags.Keys);
			values = new List<int>(flags.Values);
		}

		public void OnAfterDeserialize() //全部読み終わった後に呼ばれる
		{
			// Pairs keys[i] with values[i], so values must be at least as long as keys. A repeated
			// key makes ToDictionary throw. Keys absent from the saved lists are missing
			// afterwards, so getFlag returns null for them until setFlag adds them back. The lists
			// are then cleared, leaving flags as the only copy.
			this.flags = keys.Select((id, index) =>
			{
				var value = values[index];
				return new { id, value };
			}).ToDictionary(x => x.id, x => x.value);
			keys.Clear();
			values.Clear();
		}

		//シリアライズできるかどうかの動作確認用
		public int data
		{
			set { _samplePrivateInt = value; }
			get { return _samplePrivateInt; }
		}

		//適当に値を突っ込むサンプル
		public void SetDummyData(int index)
		{
			// Each assignment pre-increments index. With the constructor's arrays and index 0, the
			// private int becomes 1 and the string "2". The three non-null classes get keys 3, 5,
			// 7 and names "4", "6", "8", and the five structs get 9/"10" through 17/"18".
			_samplePrivateInt = ++index;

			sampleStringProperty = (++index).ToString();
			nullString = null;

			foreach (var x in sampleClassArray)
			{
				if (x != null)
				{
					x.key = ++index;
					x.name = (++index).ToString();
				}
			}

			// Loops over sampleClassArray's length but writes sampleStructArray, so the struct
			// array must be at least as long.
			for (int i = 0; i < sampleClassArray.Length; ++i)
			{
				sampleStructArray[i].structIntMember = ++index;
				sampleStructArray[i].structStringMember = (++index).ToString();
			}

			classArrayList = new List<SampleSaveClass>();
			// The list holds the same two instances as the array, not copies.
			classArrayList.Add(sampleClassArray[0]);
			classArrayList.Add(sampleClassArray[1]);

			flags[FlagKey.Dummy0] = 1;
			flags[FlagKey.Dummy1] = -1;
		}

		public void PrintData()
		{
			string dump = string.Empty;
			dump += "_samplePrivateInt = " + _samplePrivateInt;
			dump += "\ndata = " + data;
			dump += "\nsampleStringProperty = " + sampleStringProperty;
			if (nullString != null)
			{
				dump += "\nnullString is not null";
			}
			else
			{
				dump += "\nnullString is null";
			}

			dump += "\nsampleClassArray.Length = " + sampleClassArray.Length;
			dump += "\nsampleStructArray.Length = " + sampleStructArray.Length;

			if (classArrayList != null)
			{	dump += "\nclassArrayList.Count = " + classArrayList.Count;	}
			else
			{	dump += "\nclassArrayList is null";						}

			foreach (var f in flags.Keys)
			{
				dump += "\nkey = ";
				dump += f;
				dump += ((getFlag(f) != null) ? (getFlag(f).Value ? "true" : "false") : "(null)");
			}
			Debug.Log(dump);
		}

		public bool? getFlag(FlagKey key)
		{
			if (!flags.ContainsKey(key)) return null;
			if (flags[key] == 0) return null;
			// Tri-state read: 0 gives null, a positive value true and a negative value false.
			// setFlag writes only 0, 1 or -1.
			return (flags[key] > 0);
		}

		public void setFlag(FlagKey key, bool? val)
		{
			int value = 0;
			if (val != null)
				value = val.Value ? 1 : -1;
			flags[key] = value;
		}

		// ゲーム記録へアクセス
		public GameRecords GetGameRecords()
		{
			return _gameRecords;
		}

		// オプション記録へアクセス
		public OptionRecords GetOptionRecords()
		{
			return _optionRecords;
		}
	}
}
