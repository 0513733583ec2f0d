/*
 * Declares one Save call that takes a path, a saver, byte data and a dialog flag.
 */
namespace GaltaRio
{
	public interface ASyncSaveIF
	{
		bool Save( FilePath filePath, ASyncSave save, byte[] data, bool dialog );
	}
}
