/*
 * A serializable holder for one message's title, header and content strings.
 */
using System;

[Serializable]
public class MessageBlockData
{
	public string title;
	public string header;
	public string content;
}
