using System.IO;

namespace UserInfo
{
  // セーブデータ用プラットフォーム切り分けるIF
  interface IPlatformBuilder
  {
  	/// <summary>
  	/// ファイル読み込み用のstream生成用
  	/// </summary>
	/// <param name="keyword">保存オブジェクトのキーワード</param> 
  	/// <returns>ファイルストリーム</returns>
  	System.IO.Stream CreateStreamAsLoad( string keyword );

  	/// <summary>
  	/// ファイル書き込み用のstream生成用
  	/// </summary>
	/// <param name="keyword">保存オブジェクトのキーワード</param> 
  	/// <returns>ファイルストリーム</returns>
  	System.IO.Stream CreateStreamAsSave( string keyword );

  	/// <summary>
  	/// 各プラットフォームごとのロード保存オブジェクト生成
  	/// </summary>
  	SaveLoadProperty CreateSaveLoadProperty();
  } // IPlatformBuilder
} // UserInfo
