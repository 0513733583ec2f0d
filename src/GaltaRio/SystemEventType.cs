/*
 * Lists four system event kinds, valued 0 to 3 in the order declared.
 */
namespace GaltaRio
{
	public enum SystemEventType
	{
		Suspend,
		Resume,
		ENTER,	// アプリのフォーカス取得
		EXIT	// アプリのフォーカス喪失
	}
}
