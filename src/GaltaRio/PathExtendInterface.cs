namespace GaltaRio
{
	/// <summary>
	/// パスの拡張内容 (passed to FilePath.extend).
	/// </summary>
	public interface PathExtendInterface
	{
	}
}
