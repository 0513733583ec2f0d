/*
 * Clones a base GameObject under a parent and lays the clones out as a column, a row or a grid,
 * and renames a set of objects with an optional running number. The grid placement drives the
 * column and row placement. Each of those calls BulkCloneGameObject, then steps each clone's
 * anchored position by the base object's size plus the spacing. The cloning helpers return null
 * for a zero count, and the grid code turns that null into an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORLABEX;

// クラス：DLUnityUtility
namespace DORLABEX
{
	public class DLUnityUtility
	{
		// ゲームオブジェクトを複数個クローンを作る
		public static GameObject[] BulkCloneGameObject(GameObject iBaseObject, GameObject iParentObject, int iCloneVal)
		{
			// Zero or negative counts return null rather than an empty array, so callers must
			// handle null.
			if (iCloneVal <= 0)
			{
				return null;
			}


			GameObject[] game_obj_list = new GameObject[iCloneVal];
			foreach (int index in Enumerable.Range(0, iCloneVal))
			{
				GameObject onw_obj = UnityEngine.Object.Instantiate(iBaseObject);
				// worldPositionStays is false, so the clone keeps its local transform values
				// relative to the new parent; iParentObject must be non-null.
				onw_obj.transform.SetParent(iParentObject.transform, false);
				game_obj_list[index] = onw_obj;
			}


			return game_obj_list;
		}

		// ゲームオブジェクトリストの名称を変更
		public static bool RenameGameObjects(GameObject[] iObjectList, string iNameFormat)
		{
			// -1 marks that no {Index:n} token was found; the regex accepts only digits, so a
			// parsed start value is never negative and cannot collide with this marker.
			int init_val = -1;

			// イニシャライザ指定や、変換先が{}で囲ってあるかを確認
			System.Text.RegularExpressions.MatchCollection match_list = System.Text.RegularExpressions.Regex.Matches(iNameFormat, @"{Index:[\d]+}");
			// Two or more tokens are refused, so at most one running number appears in a name.
			if (match_list.Count != 0)
			{
				// {}指定以外でインデックスが含まれていた場合はエラー
				if (match_list.Count > 1)
				{
					return false;
				}

				// インデックスの部分を取得
				string index_text = match_list[0].Value;

				// インデックスの値を検索
				bool is_success_parse = int.TryParse(System.Text.RegularExpressions.Regex.Match(index_text, @"[0-9]+").Value, out init_val);
				if (is_success_parse == false)
				{
					return false;
				}

				// {Index:[\d]+}の部分を置き換える
				// １つ目にヒットしたものと取る
				int replace_pos = iNameFormat.LastIndexOf(index_text);
 				iNameFormat = iNameFormat.Remove(replace_pos, index_text.Length);
				// After the token is removed, any remaining brace is a malformed or extra
				// placeholder, and the whole rename is refused before any name changes.
				if (iNameFormat.IndexOf("{") != -1 || iNameFormat.IndexOf("}") != -1)
				{
					return false;
				}
				// Example: "Item_{Index:3}" becomes "Item_{T}", and the objects are named Item_3,
				// Item_4, Item_5 in array order.
				iNameFormat = iNameFormat.Insert(replace_pos, "{T}");
			}
			else
			{
				// {}指定以外で{}、が含まれている場合はエラー
				if (iNameFormat.IndexOf("{") != -1 || iNameFormat.IndexOf("}") != -1)
				{
					return false;
				}
			}


			// Names are assigned only after every format check has passed, so a false result
			// leaves all objects unchanged.
			foreach (GameObject obj in iObjectList)
			{
				// インデックス初期値が-1だった場合は、そのまま代入
				if (init_val == -1)
				{
					obj.name = iNameFormat;
				}
				else
				{
					obj.name = iNameFormat.Replace("{T}", init_val.ToString());
					init_val++;
				}
			}

			return true;
		}

		public static GameObject[] PlacementCloneGameObject(GameObject iBaseObject, GameObject iParentObject, Vector2 iInitPosition, int iColumnVal, int iRowVal, Vector2 iSpacing, DORLABEX.Components.ElementStartCornerType iElementStartCorner, DORLABEX.Components.AxisType iBaseAxis)
		{
			List<GameObject> ret_list = new List<GameObject>();

			Vector2 pos = iInitPosition;

			// LowerLeft and LowerRight make columns grow upward; UpperRight and LowerRight make
			// rows grow leftward.
			bool v_flip = iElementStartCorner == DORLABEX.Components.ElementStartCornerType.LowerLeft ||
							iElementStartCorner == DORLABEX.Components.ElementStartCornerType.LowerRight;
			bool h_flip = iElementStartCorner == DORLABEX.Components.ElementStartCornerType.UpperRight ||
							iElementStartCorner == DORLABEX.Components.ElementStartCornerType.LowerRight;

			// 縦配置用デリゲート
			Action func_v_execute = () =>
			{
				// pos is captured by the lambda, so each call starts from the value pos holds at
				// that moment, after the outer loop's updates; a null result for a zero count
				// becomes an empty array.
				ret_list.AddRange(DLUnityUtility.PlacementVerticalCloneGameObject(iBaseObject, iParentObject, pos, iRowVal, iSpacing.y, v_flip) ?? new GameObject[0]);
			};

			// 横配置用デリゲート
			Action func_h_execute = () =>
			{
				ret_list.AddRange(DLUnityUtility.PlacementHorizontalCloneGameObject(iBaseObject, iParentObject, pos, iColumnVal, iSpacing.x, h_flip) ?? new GameObject[0]);
			};



			// 基準軸を確認し、メインとなる配置と、ループ数を確認する
			bool is_vertical = iBaseAxis == DORLABEX.Components.AxisType.Vertical;
			// Vertical axis: one vertical strip of iRowVal clones per column, repeated iColumnVal
			// times. Horizontal axis: one row of iColumnVal clones per row, repeated iRowVal
			// times.
			Action func_execute = (is_vertical == true) ? func_v_execute : func_h_execute;
			int parent_val = (is_vertical == true) ? iColumnVal : iRowVal;




			// ループする毎に位置情報を更新するための座標
			Vector2 up_pos = iBaseObject.ToGUI().GetSize() + iSpacing;

			// Example: a base size of (100, 40) and spacing of (10, 5) give (110, 45). From
			// UpperLeft, a vertical axis then steps (110, 0) per column and a horizontal axis
			// steps (0, -45) per row.
			if (is_vertical == true)
			{
				if (h_flip == true)
				{
					up_pos.x = -up_pos.x;
				}

				up_pos.y = 0;
			}
			else
			{
				up_pos.x = 0;

				if (v_flip == false)
				{
					up_pos.y = -up_pos.y;
				}
			}



			// 基準軸のループ
			foreach (int index in Enumerable.Range(0, parent_val))
			{
				// 子軸
				func_execute();
				
				// 基準軸が縦ならX軸方向、横ならばY軸方向に座標を更新
				pos += up_pos;
			}




			return ret_list.ToArray();
		}

		// ゲームオブジェクトを複数個クローンを作り、指定した位置から下に配置する
		public static GameObject[] PlacementVerticalCloneGameObject(GameObject iBaseObject, GameObject iParentObject, Vector2 iInitPosition, int iCloneVal, float iSpacing, bool iFlipFlg)
		{
			// Downward steps are negative in y; with iFlipFlg the clones go upward instead.
			float add_y_pos = iBaseObject.ToGUI().GetHeight() + iSpacing;
			if (iFlipFlg == false)
			{
				add_y_pos = -add_y_pos;
			}

			GameObject[] game_obj_list = DLUnityUtility.BulkCloneGameObject(iBaseObject, iParentObject, iCloneVal);

			Vector2 pos = iInitPosition;

			// With iCloneVal 0 the loop does not run over the null list; a negative one throws.
			foreach (int index in Enumerable.Range(0, iCloneVal))
			{
				// 位置を決めて次の座標に配置する
				game_obj_list[index].ToGUI().RectTransform.anchoredPosition = pos;
				pos.y += add_y_pos;
			}

			return game_obj_list;
		}

		// ゲームオブジェクトを複数個クローンを作り、指定した位置から右に配置する
		public static GameObject[] PlacementHorizontalCloneGameObject(GameObject iBaseObject, GameObject iParentObject, Vector2 iInitPosition, int iCloneVal, float iSpacing, bool iFlipFlg)
		{
			// Positive x steps go right; iFlipFlg reverses them to the left.
			float add_x_pos = iBaseObject.ToGUI().GetWidth() + iSpacing;
			if (iFlipFlg == true)
			{
				add_x_pos = -add_x_pos;
			}

			GameObject[] game_obj_list = DLUnityUtility.BulkCloneGameObject(iBaseObject, iParentObject, iCloneVal);

			Vector2 pos = iInitPosition;

			foreach (int index in Enumerable.Range(0, iCloneVal))
			{
				// 位置を決めて次の座標に配置する
				game_obj_list[index].ToGUI().RectTransform.anchoredPosition = pos;
				pos.x += add_x_pos;
			}

			return game_obj_list;
		}
	}
}
