/*
 * Shows one message entry, hiding each of the title, header and content groups whose string is
 * null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildEventInfo_MessageBlock : MonoBehaviour
{
	public GameObject titleGroup;
	public GameObject headerGroup;
	public GameObject contentGroup;
	public Text title;
	public Text header;
	public Text content;

	public void SetUpData(MessageBlockData data)
	{
		titleGroup.SetActive(!string.IsNullOrEmpty(data.title));
		headerGroup.SetActive(!string.IsNullOrEmpty(data.header));
		contentGroup.SetActive(!string.IsNullOrEmpty(data.content));
		// The texts are assigned even when their group is hidden, so a hidden field still holds
		// the last value.
		title.text = data.title;
		header.text = data.header;
		content.text = data.content;
	}
}
