using System.Collections.Generic;

/// <summary>
/// Unread markers of the scenario chapters: the main story, the event stories and each
/// character's story (character ids come from the server as CSV).
/// </summary>
public class UnreadFlags
{
	bool isUnreadMain;
	bool isUnreadEvent;
	HashSet<int> unreadCharas = new HashSet<int>();

	public UnreadFlags(bool isUnreadMain, string unreadCharas, bool isUnreadEvent)
	{
		this.isUnreadMain = isUnreadMain;
		this.isUnreadEvent = isUnreadEvent;
		foreach (int id in CSVExtentions.ToIntArray(unreadCharas ?? string.Empty, 0)) {
			if (0 < id) {
				this.unreadCharas.Add(id);
			}
		}
	}

	/// <summary>
	/// True when any story is unread.
	/// </summary>
	public bool IsUnreadAll()
	{
		return isUnreadMain || isUnreadEvent || 0 < unreadCharas.Count;
	}

	public void SetUnreadMain(bool isUnread)
	{
		isUnreadMain = isUnread;
	}

	public void SetEvent(bool isUnread)
	{
		isUnreadEvent = isUnread;
	}

	/// <summary>
	/// A story opened by a live result.
	/// </summary>
	public void UpdateUnreadMain(bool isUnread)
	{
		isUnreadMain = isUnread;
	}

	public void UpdateUnreadEvent(bool isUnread)
	{
		isUnreadEvent = isUnread;
	}

	public void UpdateUnreadChara(int charaId, bool isUnread)
	{
		if (isUnread) {
			unreadCharas.Add(charaId);
		} else {
			unreadCharas.Remove(charaId);
		}
	}
}
