/*
 * SplitMessage turns one received text into MessageItems and parses each warning item into a
 * CmdWarning. The other methods read that list. IsUserInfo also stores the uid it finds in the
 * static lastUid, which keeps that value until the next user message.
 */
using System.Collections.Generic;

// 外部仿真器的UDP文本消息(及VRController的回复)：各项为"title:value"，以";;"分隔，
// 消息以"\0\n"结尾，如"mapSn:<sn>;;levelName:<name>\0\n"、"WarningRecieved\0\n"。第一项的title即命令
// ("system"、"mapSn"、"warning"、"reload")。不含':'的项，整项为title，value为""。
// 消息中的"uid:<userId>"是用户信息：确认用户(lastUid；只为该用户保存场景设备)。
// 告警消息只含告警项，每个告警一项："warning:<deviceSN>,<boardSlotNumber>,<state>"
// (boardSlotNumber为-1即设备的所有板卡；state 0正常，1故障)；槽位或状态不是整数的告警项被丢弃。
// 例："warning:3f2a...,2,1;;warning:77b0...,-1,0\0\n"。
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
		// Trailing \0, \n and \r are stripped in any mix, and RemoveEmptyEntries drops empty
		// items, so "a;;;;b" gives two items.
		string[] parts = message.TrimEnd('\0', '\n', '\r').Split(new string[] { ItemSeparator }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string part in parts)
		{
			MessageItem item = new MessageItem();
			// Only the first ':' splits, so "levelName:a:b" gives title "levelName" and value
			// "a:b".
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
		// Fails for an empty list or a first item with an empty title, such as one that starts
		// with ':'.
		return messages != null && messages.Count > 0 && !string.IsNullOrEmpty(messages[0].title);
	}

	public static bool IsUserInfo(List<MessageItem> messages)
	{
		// The first uid item with a non-empty value counts; "uid:" alone does not.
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
		// Needs exactly three comma parts, so "sn,2" and "sn,2,1,0" give null; " ab , 2 , 1" gives
		// serial "ab", slot 2 and state 1.
		if (parts.Length != 3 || !int.TryParse(parts[1].Trim(), out slot) || !int.TryParse(parts[2].Trim(), out state))
		{
			return null;
		}
		return new CmdWarning { deviceSN = parts[0].Trim(), boardSlotNumber = slot, state = state };
	}
}
