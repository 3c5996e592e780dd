/*
 * Notification kinds, each a distinct bit, so they can be OR-ed into one mask.
 */
namespace renvaLor
{
	public enum NotificationFlag
	{
		NOTIFICATIONFLAG_CONTESTWIN = 0x0001,
		NOTIFICATIONFLAG_POINTS = 0x0002,
		NOTIFICATIONFLAG_LIKED = 0x0004,
		NOTIFICATIONFLAG_NEWCONTEST = 0x0008,
		NOTIFICATIONFLAG_NEWCOMMENT = 0x0010,
		NOTIFICATIONFLAG_FOLLOW = 0x0020
	}
}
