/*
 * Builds a DLXmlNode tree from XML text or an XML file by walking an XmlReader. Each element
 * becomes a child of the current node. A non-empty element also becomes current, and a nested
 * _Analyze pass reads until its end tag, then control returns to the parent level. All top-level
 * elements hang under a synthetic node tagged __SYS_ROOT__, which GetRootNode returns once
 * analysis finishes.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using DORLABEX;

// クラス：DLXmlAnalyzer
namespace DORLABEX
{
	public class DLXmlAnalyzer
	{
		// =========================================================================
		// 限定公開メンバ変数

		// Xml解析用クラス
		private XmlReader mXmlReader;

		// XMLツリー情報
		private DLXmlNode mRootNode;
		private DLXmlNode mCurrentNode;

		// =========================================================================
		// 限定公開関数

		// コンストラクタ
		public DLXmlAnalyzer()
		{

		}

		// XML解析開始
		public void AnalyzeXml(string iXmlBuffer)
		{
			// Each call replaces any tree built by an earlier call.
			this.mRootNode = new DLXmlNode("__SYS_ROOT__", string.Empty);
			this.mCurrentNode = this.mRootNode;

			// Xmlを開く
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;	// 終了、閉じタグのみが含まれている場合は空白としない
			// Fragment conformance lets the input hold several top-level elements, each added
			// under the synthetic root.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			this.mXmlReader = XmlReader.Create(new StringReader(iXmlBuffer), settings);

			// 解析開始
			this._Analyze();

			// xmlファイルを閉じる
			this.mXmlReader.Close();
		}

		// XMLファイルを解析処理開始
		public void AnalyzeXmlFile(string iXmlFilePath)
		{
			try
			{
				// ルートノード生成
				this.mRootNode = new DLXmlNode();
				this.mRootNode.NodeInfo.TagName = "__SYS_ROOT__";
				this.mCurrentNode = this.mRootNode;

				// Xmlを開く
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.IgnoreWhitespace = true;	// 終了、閉じタグのみが含まれている場合は空白としない
				settings.ConformanceLevel = ConformanceLevel.Fragment;
				this.mXmlReader = XmlReader.Create(iXmlFilePath, settings);

				// 解析開始
				this._Analyze();

				// xmlファイルを閉じる
				this.mXmlReader.Close();
			}
			catch (System.Exception e)
			{
				// On failure the tree fields are cleared so GetRootNode returns null, and the
				// reader is closed before the exception is rethrown.
				this.mRootNode = null;
				this.mCurrentNode = null;
				if (this.mXmlReader != null)
				{
					this.mXmlReader.Close();
				}
				throw e;
			}
		}

		// XMLファイルを解析
		//
		// XML有効要件
		// １、データの拡張子、文字コード
		// ２、ネストする時には閉じタグを正しく記載
		// ３、XMLソースに付与する属性に文字コードを指定
		private void _Analyze()
		{
			bool loop_flg;

			// XMLファイル読み込み終了まで
			loop_flg = true;
			// loop_flg ends only the current level: a nested call stops at its element's end tag.
			// The outermost call runs until the reader is exhausted, because nested calls consume
			// every end tag.
			while (loop_flg == true && this.mXmlReader.Read() == true)
			{
				switch (this.mXmlReader.NodeType)
				{
					// ================================================================
					case XmlNodeType.Element:
					{
						this._AnalyzeBeginTab();
					}
					break;
					// ================================================================
					case XmlNodeType.Text:
					{
						// If an element has several text pieces, only the last one is kept.
						this.mCurrentNode.NodeInfo.Value = this.mXmlReader.Value;
					}
					break;
					// ================================================================
					case XmlNodeType.EndElement:
					{
						// ノードにタグが含まれているのに、配列名が存在している場合は文字クリア
						if (this.mCurrentNode.GetChildNodeListValue() != 0)
						{
							// Text mixed with child elements is discarded, so a node holds either
							// a value or children.
							this.mCurrentNode.NodeInfo.Value = string.Empty;
						}


						// 親ノードを設定
						this.mCurrentNode = this.mCurrentNode.GetParentNode();
						

						// 終了
						loop_flg = false;
					}
					break;
					// ================================================================
					default:
					{
					}
					break;
				}
			}
		}

		// XMLファイル解析、タグ開始解析
		private void _AnalyzeBeginTab()
		{
			DLXmlNode new_node = new DLXmlNode();


			// 親ノードを設定
			new_node.SetParentNode(this.mCurrentNode);


			// タグ名を保存
			new_node.NodeInfo.TagName = this.mXmlReader.LocalName;



			// 属性が存在するかを検索、属性が存在する場合は解析
			if (this.mXmlReader.HasAttributes == true)
			{
				foreach (int cnt in Enumerable.Range(0, this.mXmlReader.AttributeCount))
				{
					// Keys use Name, which keeps any namespace prefix.
					this.mXmlReader.MoveToAttribute(cnt);
					new_node.NodeInfo.AttributeMap.Add(this.mXmlReader.Name, this.mXmlReader.Value);
				}
				
				// 属性名以外のタグへ戻す
				this.mXmlReader.MoveToElement();
			}
			
		

			// 子ノードとして追加
			this.mCurrentNode.AddChildNode(new_node);

			// 空タグ出なければ、子アイテムを再解析
			if (this.mXmlReader.IsEmptyElement == false)
			{
				// Only non-empty elements become current, because <a/> produces no EndElement and
				// recursing into it would consume the parent's end tag. IsEmptyElement is read
				// from the element node, which is why the reader was moved back from its
				// attributes first.
				this.mCurrentNode = new_node;
				this._Analyze();
			}
		}

		// ルートノードを取得
		public DLXmlNode GetRootNode()
		{
			return this.mRootNode;
		}
	}
}
