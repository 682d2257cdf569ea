/*
 * Lists how a message is shown: plain message, release notes or update notice.
 */
namespace ObvaRix.Mars.Models.Messages
{
	public enum MessageViewType
	{
		Message,
		ReleaseNotes,
		UpdateAvailable
	}
}
