using System.Collections.Generic;

// UDP text messages from the outside simulator (and VRController's replies): items "title:value" separated by ";;",
// the message ended by "\0\n", e.g. "mapSn:<sn>;;levelName:<name>\0\n", "WarningRecieved\0\n". The first item's title is
// the command ("system", "mapSn", "warning", "reload"). An item without ':' has the whole item as title and value "".
// "uid:<userId>" in a message is the user info: it confirms the user (lastUid; scene devices are only saved for it).
// A warning message holds only warning items, one per warning: "warning:<deviceSN>,<boardSlotNumber>,<state>"
// (boardSlotNumber -1 = every board of the device; state 0 normal, 1 error); a warning item whose slot or state is not
// an integer is dropped. Example: "warning:3f2a...,2,1;;warning:77b0...,-1,0\0\n".
public static class MessageHelper
{
	public const string ItemSeparator = ";;";
	public const string UserInfoTitle = "uid";
	public const string WarningTitle = "warning";

	public static string lastUid = string.Empty;

	public static List<MessageItem> SplitMessage(string message)
	{
		List<MessageItem> items = new List<MessageItem>();
		if (string.IsNullOrEmpty(message))
		{
			return items;
		}
		string[] parts = message.TrimEnd('\0', '\n', '\r').Split(new string[] { ItemSeparator }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string part in parts)
		{
			MessageItem item = new MessageItem();
			int index = part.IndexOf(':');
			item.title = index < 0 ? part : part.Substring(0, index);
			item.value = index < 0 ? string.Empty : part.Substring(index + 1);
			if (item.title == WarningTitle)
			{
				item.warning = CmdWarning.Parse(item.value);
				if (item.warning == null)
				{
					continue;
				}
			}
			items.Add(item);
		}
		return items;
	}

	public static bool HasMessages(List<MessageItem> messages)
	{
		return messages != null && messages.Count > 0 && !string.IsNullOrEmpty(messages[0].title);
	}

	public static bool IsUserInfo(List<MessageItem> messages)
	{
		MessageItem item = messages.Find((ele) => { return ele.title == UserInfoTitle && !string.IsNullOrEmpty(ele.value); });
		if (item == null)
		{
			return false;
		}
		lastUid = item.value;
		return true;
	}
}

public class MessageItem
{
	public string title;
	public string value;
	public CmdWarning warning;
}

public class CmdWarning
{
	public string deviceSN;
	public int boardSlotNumber;
	public int state;

	public static CmdWarning Parse(string value)
	{
		string[] parts = value.Split(',');
		int slot, state;
		if (parts.Length != 3 || !int.TryParse(parts[1].Trim(), out slot) || !int.TryParse(parts[2].Trim(), out state))
		{
			return null;
		}
		return new CmdWarning { deviceSN = parts[0].Trim(), boardSlotNumber = slot, state = state };
	}
}
