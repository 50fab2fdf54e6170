using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back log: the messages shown so far, a page of them on screen from top_key_ down, and the key (the
/// message's number in the log) the cursor is on, which circle acts on.
/// </summary>
public class MessageLog : MonoBehaviour
{
	[SerializeField]
	List<string> messages_ = new List<string>();
	/// <summary>The on-screen lines, top to bottom.</summary>
	[SerializeField]
	Transform[] lines_ = new Transform[0];
	[SerializeField]
	Transform cursor_;
	/// <summary>Key of the message on the top line.</summary>
	[SerializeField]
	int top_key_;
	/// <summary>Key of the selected message; -1 for none.</summary>
	[SerializeField]
	int key_ = -1;

	/// <summary>Selects the message on line index of the page; a line past the end of the log selects nothing new.</summary>
	public void UpdateKeyByIndex(int index)
	{
		if (index < 0 || index >= lines_.Length || top_key_ + index >= messages_.Count) return;
		key_ = top_key_ + index;
		if (cursor_) {
			cursor_.position = lines_[index].position;
		}
	}
}
