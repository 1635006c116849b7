/*
 * Outcome passed to close listeners: whether the send succeeded, and the recipient ids. The list
 * is never null after construction.
 */
using System;
using System.Collections.Generic;

public class SelectFriendWindowResult : System.Object {
	public bool Success;
	public List<string> Selected;
	
	public SelectFriendWindowResult() {
		Selected = new List<string>();
	}
}
