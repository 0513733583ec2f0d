/*
 * Extension methods grouped in one partial class spread over several namespace blocks. They cover
 * dictionary lookups that insert defaults and an in-place list shuffle. They also cover GameObject
 * hierarchy and component helpers, DLGUI wrappers, and small conversions for numbers, bools, int
 * ranges, rich-text color tags and char membership. Several helpers build on each other:
 * RemoveChildren uses GetChildren, and the MonoBehaviour overloads forward to the GameObject ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX;

// uGUI用Extension

namespace DORLABEX
{
	public static partial class Extensions
	{
		// Dictionary : Key値が存在するか確認
		public static bool IsValidKey(this Dictionary<string, object> iSelf, string iKey, bool IsNullable = false)
		{
			// True only when the key exists and its value is not null.
			if (iSelf.ContainsKey(iKey) && iSelf[iKey] != null)
			{
				return true;
			}
			return false;
		}

		// Dictionary : Key値が存在しない場合は空文字を返す（Add）
		public static string GetSafe(this Dictionary<string, string> iSelf, string iKey)
		{
			if (iSelf.ContainsKey(iKey) == true)
			{
				return iSelf[iKey];
			}

			// 追加しておく
			iSelf.Add(iKey, string.Empty);

			return string.Empty;
		}

		// Dictionary : クラスのKey値が存在しない場合はnewClass（Add）
		public static ValueType GetSafe<ValueType>(this Dictionary<string, ValueType> iSelf, string iKey)
			where ValueType : new()
		{
			if (iSelf.ContainsKey(iKey) == false)
			{
				// 追加
				if (default(ValueType) == null)
				{
					// Reference types, whose default is null, get a new instance; value types take
					// the else branch and store their default, for example 0 for int.
					iSelf.Add(iKey, new ValueType());
				}
				else
				{
					iSelf.Add(iKey, default(ValueType));
				}
			}
			return iSelf[iKey];
		}

		// List : シャッフル
		public static void Shuffle<ValueType>(this List<ValueType> iSelf)
		{
			int loop_num = iSelf.Count;

			// Shuffles from the end of the list toward the front. Random.Range with int arguments
			// excludes the upper bound, so loop_num + 1 lets an element stay in place. Lists of 0
			// or 1 items are unchanged, and results follow Unity's global random state.
			while (1 < loop_num)
			{
				loop_num--;
				int choice_index = UnityEngine.Random.Range(0, loop_num + 1);

				ValueType swap = iSelf[choice_index];
				iSelf[choice_index] = iSelf[loop_num];
				iSelf[loop_num] = swap;
			}
		}
	}
}


namespace DORLABEX
{
    // ---------- GameObject ----------

    public static partial class Extensions
    {
		public static DLGUI ToGUI(this GameObject iSelf)
		{
			// Each call creates a new DLGUI around the object.
			return new DLGUI(iSelf);
		}


		// パスを指定してGameObjectを取得
		public static GameObject FindObject(this GameObject iSelf, string iChildPath)
		{
			// Transform.Find takes a slash-separated path relative to this object and returns null
			// when nothing matches.
			Transform child_trans = iSelf.transform.Find(iChildPath);

			if (child_trans == null)
			{
				return null;
			}

			return child_trans.gameObject;
		}

		// このGameObjectのパス（シーン内）
		public static string GetHierarcyPath(this GameObject iSelf)
		{
			string hierarcy_path = string.Empty;

			GameObject parse_game_obj = iSelf;
			while (true)
			{
				// Names are prepended while climbing, giving "Root/Child/Leaf" with no leading
				// slash.
				hierarcy_path = parse_game_obj.name + hierarcy_path;

				Transform parent = parse_game_obj.transform.parent;
				if (parent == null)
				{
					break;
				}
				hierarcy_path = "/" + hierarcy_path;
				
				parse_game_obj = parent.gameObject;
			}

			return hierarcy_path;
		}

		// GameObjectの子（直下のみ）を取得
		public static List<GameObject> GetChildren(this GameObject iSelf, bool iInLeafChild = false, bool iIncludeInactive = true)
		{
			if (iInLeafChild == true)
			{
				// Returns descendants at every depth; GetComponentsInChildren includes this
				// object's own Transform, which is filtered out.
				return iSelf.GetComponentsInChildren<Transform>(iIncludeInactive).Where(c => c != iSelf.transform).Select(c => c.gameObject).ToList();
			}

			var children = new List<GameObject>();

			// Returns direct children only; iterating a Transform lists inactive children too.
			foreach (Transform child in iSelf.transform)
			{
				children.Add(child.gameObject);
			}

			return children.ToList();
		}

		// GameObjectの子（孫以下も含む）、インスタンスを破棄
		public static void RemoveChildren(this GameObject iSelf, bool includeInactive = false)
		{
			// Collects all descendants, active or not.
			List<GameObject> children = iSelf.GetChildren(true, true);

			foreach (GameObject child in children)
			{
				// Destroy is deferred to the end of the frame, so the children still exist until
				// then.
				UnityEngine.Object.Destroy(child);
			}
		}

		// GameObjectからコンポーネントを取得、無ければアタッチして返す
		public static ComponentType GetSafeComponent<ComponentType>(this GameObject iSelf) where ComponentType : UnityEngine.Component
		{
			// Unity's null comparison also treats a destroyed component as missing.
			ComponentType retCmp = iSelf.GetComponent<ComponentType>();
			if (retCmp == null)
			{
				retCmp = iSelf.AddComponent<ComponentType>();
			}
			return retCmp;
		}

		// GameObjectに指定したコンポーネントが含まれているか調べます。
		public static bool HasComponent<ComponentType>(this GameObject iSelf) where ComponentType : UnityEngine.Component
		{
			return iSelf.GetComponent<ComponentType>() != null;
		}

		// GameObjectから指定したコンポーネントを削除する
		public static void RemoveComponent<ComponentType>(this GameObject iSelf) where ComponentType : UnityEngine.Component
		{
			// Destroy takes effect at the end of the frame; the immediate variant below removes
			// the component at once.
			UnityEngine.Object.Destroy(iSelf.GetComponent<ComponentType>());
		}

		// GameObjectから指定したコンポーネントを即時削除する
		public static void RemoveComponentImmediate<ComponentType>(this GameObject iSelf) where ComponentType : UnityEngine.Component
		{
			UnityEngine.Object.DestroyImmediate(iSelf.GetComponent<ComponentType>());
		}

		// 自身、または親を辿って指定したコンポーネントを取得する
		public static T FindInParents<T>(this GameObject iSelf) where T : UnityEngine.Component
		{
			if (iSelf == null)
			{
				return null;
			}

			// This object is checked before its parents, so the nearest match wins.
			T component = iSelf.GetComponent<T>();

			if (component != null)
			{
				return component;
			}

			Transform parent = iSelf.transform.parent;
			if (parent == null)
			{
				return null;
			}

			return parent.gameObject.FindInParents<T>();
		}

		// 親GameObjectを設定する
		public static void SetParent(this GameObject iSelf, GameObject iParentObject, bool iWorldPositionStays = false)
		{
			// With the default false, local position, rotation and scale are kept, so the world
			// placement changes with the new parent.
			iSelf.transform.SetParent(iParentObject.transform, iWorldPositionStays);
		}

		// 親GameObjectを取得
		public static GameObject GetParent(this GameObject iSelf)
		{
			return (iSelf.transform.parent == null) ? null : iSelf.transform.parent.gameObject;
		}

		// RootのGameObjectを取得
		public static GameObject GetRoot(this GameObject iSelf)
		{
			Transform root = iSelf.transform.root;
			return (root != null) ? root.gameObject : null;
		}
    }


    // ---------- MonoBehaviourStem ----------

    public static partial class Extensions
    {
		// パスを指定してGameObjectを取得
		public static GameObject FindObject(this MonoBehaviour iBehaviour, string iPath)
		{
			return iBehaviour.gameObject.FindObject(iPath);
		}

		public static DLGUI GetGUI(this MonoBehaviour iBehaviour)
		{
			return new DLGUI(iBehaviour.gameObject);
		}

		public static DLGUI GetGUI(this MonoBehaviour iBehaviour, string iPath)
		{
			return new DLGUI(iBehaviour.gameObject, iPath);
		}
    }
}

// Text指定コンバート
namespace DORLABEX
{
	public static partial class Extensions
	{
		// int型の値を単位「,」付きのStringに変換する
		public static string NumberFormat(this int iSelf)
		{
			// "#,0" inserts the current culture's group separators and always shows at least one
			// digit: 1234567 gives 1,234,567 under a culture that groups with commas, and 0 gives
			// 0.
			return string.Format("{0:#,0}", iSelf);
		}

		// long型の値を単位「,」付きのStringに変換する
		public static string NumberFormat(this long iSelf)
		{
			return string.Format("{0:#,0}", iSelf);
		}
	}
}

// bool拡張
namespace DORLABEX
{
	public static partial class Extensions
	{
		// bool型の値をint型に変換する,trueなら１ falseなら０
		public static int ToInt(this bool iSelf)
		{
			return iSelf ? 1 : 0;
		}
	}
}

// int型指定コンバート
namespace DORLABEX
{
	public static partial class Extensions
	{
		// int型の値をサイクルさせる
		public static int Loop(this int iSelf, int iMin, int iMax, bool iOverFlg = false)
		{
			// 値が最小値よりも下回っている場合は、最大値に補正
			if (iSelf < iMin)
			{
				// With iOverFlg the overshoot wraps once: min 0, max 9 and value -2 give 9 - 1 =
				// 8. Without iOverFlg the value jumps to iMax. The result stays in range only
				// while the overshoot is no larger than the span.
				return iOverFlg ? iMax - (iMin - iSelf - 1) : iMax;
			}

			// 値が最大値よりも上回っている場合は、最小値に補正
			if (iSelf > iMax)
			{
				// Example with min 0 and max 9: 11 gives 0 + 1 = 1 when wrapping, otherwise 0.
				return iOverFlg ? iMin + (iSelf - iMax - 1) : iMin;
			}

			return iSelf;
		}
	}
}

// 文字の色コンバート
namespace DORLABEX
{
	public static partial class Extensions
	{
		public static string Coloring(this string iSelf, string iColor)
		{
			// Wraps the text in a Unity rich-text color tag; iColor can be a color name like those
			// below or a hex value such as #ff0000.
			return string.Format("<color={0}>{1}</color>", iColor, iSelf);
		}

		public static string Red(this string iSelf)
		{
			return iSelf.Coloring("red");
		}

		public static string Green(this string iSelf)
		{
			return iSelf.Coloring("green");
		}

		public static string Blue(this string iSelf)
		{
			return iSelf.Coloring("blue");
		}

		public static string Cyan(this string iSelf)
		{
			return iSelf.Coloring("cyan");
		}

		public static string Magenta(this string iSelf)
		{
			return iSelf.Coloring("magenta");
		}

		public static string Yellow(this string iSelf)
		{
			return iSelf.Coloring("yellow");
		}
	}
}

// IList
namespace DORLABEX
{
	public static partial class Extensions
	{
		public static bool IsAny(this char iSelf, char[] iCheckList)
		{
			// Returns false for an empty array.
			return iCheckList.Any((char iChar) => { return iChar == iSelf; });
		}
	}
}
