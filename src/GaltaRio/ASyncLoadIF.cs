/*
 * Declares one Load call that takes a path, a loader and a dialog flag, and returns a bool.
 */
namespace GaltaRio
{
	public interface ASyncLoadIF
	{
		bool Load( FilePath filePath, ASyncLoad load, bool dialog );
	}
}
