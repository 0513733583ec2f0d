/*
 * Small serializable sample holding an int key, a string name and a nullable int. The serializer
 * callbacks convert the nullable to and from a hasValue flag plus a plain int around each
 * serialization pass.
 */
using UnityEngine;

namespace UserInfo
{
	[System.Serializable]
	public class SampleSaveClass : ISerializationCallbackReceiver
	{
		//Nullable型を渡したい場合には中身をシリアライズしてやる！
		[SerializeField]
		bool hasValue;
		int value;
		public int? nullableint;

		public int key;
		public string name;

		public void OnBeforeSerialize()
		{
			if (nullableint != null)
			{
				hasValue = true;
				value = nullableint.Value;
			}
			else
			{
				hasValue = false;
			}
		}

		public void OnAfterDeserialize()
		{
			if (hasValue)
			{
				nullableint = value;
			}
			else
			{
				nullableint = null;
			}
		}

		public SampleSaveClass()
		{

		}

		public SampleSaveClass(int k, string n)
		{
			key = k;
			name = n;
		}
	}
}
