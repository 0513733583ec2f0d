using System.IO;

namespace UserInfo
{
  // セーブデータ用
  public interface SaveLoadProperty
  {
  	/// <summary>
  	/// ロードすることのみを行う
  	/// </summary>
  	SaveProperty Load( System.IO.Stream stream );

  	/// <summary>
  	/// セーブすることのみを行う
  	/// </summary>
  	void Save( System.IO.Stream stream, SaveProperty property );

  } // SaveLoadProperty
} // UserInfo
