/*
 * Represents one XML element as a tree node: a tag name, a text value, an attribute map and the
 * node's index in its parent's child list, with links up to the parent and down to the children.
 * Trees are built by adding children and setting parents in separate calls. They are read through
 * slash-separated tag paths, the integer indexer or the typed value getters, which throw or fall
 * back to a default on bad text. Clone deep-copies a subtree without its parent, and WriteXmlFile
 * serialises a node's children recursively through _WriteXmlParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

// クラス：DLXmlNode
namespace DORLABEX
{
	public class DLXmlNode : ICloneable
	{
		// =========================================================================
		// 公開クラス

		// ノード情報クラス
		public class DLXmlNodeInfo
		{
			public string TagName;							// タグ名
			public string Value;							// 値
			public Dictionary<string, string> AttributeMap;	// 属性情報
			/// <summary>
			/// Set by AddChildNode from the list count before the add, so it equals the node's
			/// position in the parent's list.
			/// </summary>
			public int ChildNodeIndex;						// 親ノードの子リスト内での位置
			
			// 要素を空にしてインスタンス生成
			public DLXmlNodeInfo(string iTagName)
			{
				this.TagName = iTagName;
				this.Value = string.Empty;
				this.AttributeMap = new Dictionary<string, string>();
			}

			// 要素の文字列をセットしてインスタンス生成
			public DLXmlNodeInfo(string iTagName, string iValue)
			{
				this.TagName = iTagName;
				this.Value = iValue;
				this.AttributeMap = new Dictionary<string, string>();
			}
		}

		// =========================================================================
		// 公開メンバ変数

		// 親ノードクラス
		public DLXmlNode ParentNode;

		// ノードの情報
		public DLXmlNodeInfo NodeInfo;

		// 子ノードリスト
		private List<DLXmlNode> mChildNodeList;

		// =========================================================================
		// 単位メソッド

		// コンストラクタ
		public DLXmlNode()
		{
			this.mChildNodeList = new List<DLXmlNode>();
			this.NodeInfo = new DLXmlNodeInfo(string.Empty, string.Empty);
		}

		// コンストラクタ
		public DLXmlNode(string iTagName)
		{
			this.mChildNodeList = new List<DLXmlNode>();
			this.NodeInfo = new DLXmlNodeInfo(iTagName, string.Empty);
		}

		// コンストラクタ
		public DLXmlNode(string iTagName, string iValue)
		{
			this.mChildNodeList = new List<DLXmlNode>();
			this.NodeInfo = new DLXmlNodeInfo(iTagName, iValue);
		}
		
		// オブジェクトのコピー（階層情報はリセットされる）
		public object Clone()
		{
			// The copy has no parent and its ChildNodeIndex stays 0; its descendants get fresh
			// parent links and indices through _Clone.
			DLXmlNode cpnode = this._CopyBase(this);
			this._Clone(cpnode, this.mChildNodeList);
			return (cpnode);
		}

		// XMLファイルに保存
		public void WriteXmlFile(string iXmlFilePath)
		{
			// Encoding.Default is the platform's default encoding, which can differ between
			// machines.
			this.WriteXmlFile(iXmlFilePath, System.Text.Encoding.Default);
		}

		// XMLファイルに保存
		public void WriteXmlFile(string iXmlFilePath, Encoding iEncoding)
		{
			try
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = iEncoding;
				settings.Indent = true;
				settings.IndentChars = "\t";

				// Only this node's children are written, not the node itself, so calling this on
				// the analyzer's __SYS_ROOT__ node writes the parsed elements without the
				// synthetic tag.
				using (XmlWriter xml_writer = XmlWriter.Create(iXmlFilePath, settings))
				{
					// 子ノードを再帰的に回して文字情報を格納していく
					foreach (DLXmlNode node in this.mChildNodeList)
					{
						this._WriteXmlParam(node, xml_writer);
					}

					// The writer is also disposed if writing throws.
					xml_writer.Close();
				}
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}

		// =========================================================================
		// 限定公開メソッド

		// 子ノードを再帰呼び出しでコピーを作る
		public void _Clone(DLXmlNode iNewParentNode, List<DLXmlNode> iSourcChildList)
		{
			foreach (DLXmlNode node in iSourcChildList)
			{
				// Each copy is attached with both SetParentNode and AddChildNode, since
				// AddChildNode alone does not set the parent link.
				DLXmlNode cpnode = this._CopyBase(node);
				cpnode.SetParentNode(iNewParentNode);
				iNewParentNode.AddChildNode(cpnode);

				this._Clone(cpnode, node.mChildNodeList);
			}
		}

		// 親、子ノード情報以外をコピー
		public DLXmlNode _CopyBase(DLXmlNode iSourceNode)
		{
			DLXmlNode.DLXmlNodeInfo nodeinfo = iSourceNode.NodeInfo;

			DLXmlNode copy_node = new DLXmlNode(nodeinfo.TagName, nodeinfo.Value);
			// A fresh dictionary filled key by key, so edits to the copy's attributes do not reach
			// the source.
			copy_node.NodeInfo.AttributeMap = new Dictionary<string, string>();
			foreach (string key in nodeinfo.AttributeMap.Keys)
			{
				copy_node.NodeInfo.AttributeMap.Add(key, nodeinfo.AttributeMap[key]);
			}
			return (copy_node);
		}

		// 子ノードを再帰呼び出しでエレメントをセットしていく
		public void _WriteXmlParam(DLXmlNode iNode, XmlWriter iWriter)
		{
			// Order is start tag, attributes, text, then children, because attributes must be
			// written before any content.
			iWriter.WriteStartElement(iNode.NodeInfo.TagName);

			// 属性情報があれば出力
			foreach (string key in iNode.NodeInfo.AttributeMap.Keys)
			{
				iWriter.WriteAttributeString(key, iNode.NodeInfo.AttributeMap[key]);
			}

			// 文字情報があれば出力
			string node_value = iNode.NodeInfo.Value;
			// Null or empty values write no text, so a leaf without a value comes out as an empty
			// element.
			if (node_value != null && node_value.Length > 0)
			{
				iWriter.WriteValue(iNode.NodeInfo.Value);
			}

			// 子ノード情報があれば出力
			foreach (DLXmlNode node in iNode.mChildNodeList)
			{
				this._WriteXmlParam(node, iWriter);
			}


			iWriter.WriteEndElement();
		}
		
		// 親ノードをセット
		public void SetParentNode(DLXmlNode iParentNode)
		{
			this.ParentNode = iParentNode;
		}

		// 親ノードを取得
		public DLXmlNode GetParentNode()
		{
			return this.ParentNode;
		}

		// このタグのルートからの相対ネスト数を取得（自分がルートの場合は0）
		public int GetNodeNest()
		{
			// Starting at -1 and counting this node too makes a parentless node 0, a child of the
			// analyzer root 1 and its child 2.
			int nest = -1;
			for (DLXmlNode parent_node = this; parent_node != null; parent_node = parent_node.GetParentNode())
			{
				nest++;
			}
			return nest;
		}

		// このタグのルートからの相対パスを取得
		public string GetNodePath()
		{
			string path = string.Empty;

			// 親が見つからなくなるまで登っていく
			DLXmlNode now_node = this;
			while(now_node != null)
			{
				string tagname = now_node.NodeInfo.TagName;
				// The synthetic root is left out of paths. Example: item under config under
				// __SYS_ROOT__ yields "config/item"; in a tree without that root, the topmost tag
				// is included.
				if (tagname == "__SYS_ROOT__")
				{
					break;
				}

				now_node = now_node.GetParentNode();
				path = "/" + tagname + path;
			}

			// Removes the slash that was added before the first tag.
			if (path.Length > 0 && path[0] == '/')
			{
				path = path.Remove(0, 1);
			}

			return path;
		}

		// ノードパスの存在確認
		public void CheckNodePath(string iNodePath, string iMessage = null)
		{
			DLXmlNode node = this[iNodePath];
			if (node == null)
			{
				if (iMessage == null)
				{
					iMessage = "Not Exist Node Path\nNodeFullPath : {Path}";
				}
				// Example: on node config with a missing path "a/b", the message reports
				// "config/a/b"; a custom iMessage can use {Path} to receive the same text.
				throw new System.Exception(iMessage.Replace("{Path}", this.GetNodePath() + "/" + iNodePath));
			}
		}

		// 親のリストを辿ってRootノードを返す
		public DLXmlNode GetRootNode()
		{
			DLXmlNode result_node = this;
			while (true)
			{
				// Climbs until a node has no parent; for an analyzed tree that is the __SYS_ROOT__
				// node.
				DLXmlNode parent_node = result_node.GetParentNode();
				if (parent_node == null)
				{
					return result_node;
				}
				result_node = parent_node;
			}
		}

		// =========================================================================
		// 公開メソッド

		// 子ノードを追加
		public void AddChildNode(DLXmlNode iChildNode)
		{
			// Adding a node to itself is ignored, and adding the same node twice lists it twice.
			// The child's parent link is not set here; callers set it with SetParentNode, as the
			// analyzer and _Clone do.
			if (this == iChildNode)
			{
				return;
			}
			iChildNode.NodeInfo.ChildNodeIndex = this.mChildNodeList.Count;
			this.mChildNodeList.Add(iChildNode);
		}

		// 子ノードリストを渡す
		public List<DLXmlNode> GetChildNodeList()
		{
			// Returns the live list, so a caller's changes alter this node's children without
			// updating ChildNodeIndex.
			return this.mChildNodeList;
		}

		// 指定したタグパスからタグを検索、HitタグのListを渡す
		public List<DLXmlNode> GetChildNodeList(string iTagPath)
		{
			// タグパスを分割して空を排除したのち配列に格納
			string[] split_tagname_list = iTagPath.Split('/').Where(iSplitTagName => !string.IsNullOrEmpty(iSplitTagName)).ToArray();
			int split_val = split_tagname_list.Length;
			// Empty segments were dropped by the split, so repeated slashes add no levels and a
			// path of only slashes returns null.
			if (split_val == 0)
			{
				return null;
			}


			DLXmlNode target_node;

			// １つしか分割出来ない場合は自身を検索対象としてインスタンスを固定
			if (split_val == 1)
			{
				target_node = this;
			}
			// ２つ以上に分割出来た場合は、最後のタグ以外の情報から親ノードを検索
			else
			{
				// Example: "config/items/item" looks up config/items through the string indexer
				// and keeps its children tagged item. With one segment, this node's own children
				// are filtered instead. A missing parent path gives an empty list rather than
				// null.
				int last_slash_pos = iTagPath.LastIndexOf("/");
				target_node = this[iTagPath.Substring(0, last_slash_pos)];
				iTagPath = iTagPath.Substring(last_slash_pos + 1);	// 最後のタグを残す
			}


			// 親ノードが見つからない場合は空のリストを返す
			return (target_node == null) ? new List<DLXmlNode>() : target_node.GetChildNodeList().Where(iNode => iNode.NodeInfo.TagName == iTagPath).ToList();
		}

		// 子ノードリストの値を渡す（0なら無し）
		public int GetChildNodeListValue()
		{
			return this.mChildNodeList.Count;
		}

		// 呼出元のDLXmlNode参照用させるプロパティ
		public DLXmlNode this[int iIndex]
		{
			get
			{
				// Indices at or past the count give null; a negative index reaches the List
				// indexer, which throws ArgumentOutOfRangeException.
				return iIndex < this.mChildNodeList.Count ? this.mChildNodeList[iIndex] : null;
			}
		}

		// 呼出元のDLXmlNode参照用させるプロパティ
		public DLXmlNode this[string iTagPath]
		{
			get
			{
				// タグパスを分割して空を排除する
				string[] split_tagname_list = iTagPath.Split('/').Where(iSplitTagName => !string.IsNullOrEmpty(iSplitTagName)).ToArray();
				int split_val = split_tagname_list.Length;
				if (split_val == 0)
				{
					return null;
				}

				DLXmlNode search_node = this;
				// Each segment follows the first child with that tag, because List.Find stops at
				// the first match; GetChildNodeList(string) returns every match for the last
				// segment.
				foreach (string iSplitTagName in split_tagname_list)
				{
					// ノードに含まれる子ノードからTag名を検索
					search_node = search_node.GetChildNodeList().Find(iNode => iNode.NodeInfo.TagName == iSplitTagName);
					if (search_node == null)
					{
						return null;
					}
				}

				return search_node;
			}
		}

		// =========================================================================
		// 公開データ値取得メソッド

		// タグの文字列をそのまま返す
		public string GetStringValue()
		{
			return this.NodeInfo.Value;
		}

		// タグの文字列をint型に変換する（失敗すると例外を送出）
		public int GetIntValue()
		{
			int return_value = 0;
			// int.TryParse uses the current culture and accepts surrounding whitespace; a null
			// Value also fails and reaches the throw.
			if (int.TryParse(this.NodeInfo.Value, out return_value) == false)
			{
				string error_message = "このノードに含まれる要素はint型に変換出来ません\n";
				error_message += string.Format("ノードパス : {0}\n", this.GetNodePath());
				error_message += string.Format("要素 : {0}\n", this.NodeInfo.Value);
				throw new Exception(error_message);
			}
			return return_value;
		}

		// タグの文字列をint型に変換する（失敗すると引数で指定した値を返す）
		public int GetIntValue(int iErrorReturnValue)
		{
			int return_value = 0;
			return (this.NodeInfo.Value != null && int.TryParse(this.NodeInfo.Value, out return_value) == true) ? return_value : iErrorReturnValue;
		}

		// タグの文字列をfloat型に変換する（失敗すると例外を送出）
		public float GetFloatValue()
		{
			float return_value = 0.0f;
			// float.TryParse uses the current culture, so the decimal separator expected in the
			// text follows the machine's settings.
			if (float.TryParse(this.NodeInfo.Value, out return_value) == false)
			{
				string error_message = "このノードに含まれる要素はfloat型に変換出来ません\n";
				error_message += string.Format("ノードパス : {0}\n", this.GetNodePath());
				error_message += string.Format("要素 : {0}\n", this.NodeInfo.Value);
				throw new Exception(error_message);
			}
			return return_value;
		}

		// タグの文字列をfloat型に変換する（失敗すると引数で指定した値を返す）
		public float GetFloatValue(float iErrorReturnValue)
		{
			float return_value = 0.0f;
			return (this.NodeInfo.Value != null && float.TryParse(this.NodeInfo.Value, out return_value) == true) ? return_value : iErrorReturnValue;
		}

		// タグの文字列をbool型に変換する（失敗すると例外を送出）
		public bool GetBoolalueValue()
		{
			// Case and surrounding whitespace are ignored, so " True " parses; a null Value throws
			// a NullReferenceException here instead of the message below.
			string check_string = this.NodeInfo.Value.Trim().ToUpper();
			if (check_string == "TRUE")
			{
				return true;
			}
			if (check_string == "FALSE")
			{
				return false;
			}
			string error_message = "このノードに含まれる要素はbool型に変換出来ません\n";
			error_message += string.Format("ノードパス : {0}\n", this.GetNodePath());
			error_message += string.Format("要素 : {0}\n", this.NodeInfo.Value);
			throw new Exception(error_message);
		}

		// タグの文字列をbool型に変換する（失敗すると引数で指定した値を返す）
		public bool GetBoolalueValue(bool iErrorReturnValue)
		{
			try
			{
				return this.GetBoolalueValue();
			}
			catch
			{
				// The bare catch also covers a null Value, so every failure returns the fallback.
				return iErrorReturnValue;
			}
		}

		// =========================================================================
		// 公開コンバート用メソッド

		// 属性用の文字列が含まれているかを確認
		public void CheckAttribute(string iAttributeName, string iMessage = null)
		{
			if (this.NodeInfo.AttributeMap.ContainsKey(iAttributeName) == false)
			{
				string node_path = this.GetNodePath();
				if (iMessage == null)
				{
					iMessage = "Not Exist Attribute Name\nNodeFullPath : {Path}";
				}
				// The message joins the node path with the attribute name, for example
				// "config/item/id", and {Path} in a custom iMessage receives the same text.
				throw new System.Exception(iMessage.Replace("{Path}", node_path + "/" + iAttributeName));
			}
		}
	}
}
