/*
 * Turns XML message text into message entries and shows one block per body element. SetUpAll
 * parses the given text only if it contains an XML declaration; otherwise it parses testData. It
 * then clones the first block or hides surplus blocks, and fills each block in order. SetUpData
 * normalises quotes and escaped newlines, loads the text into a reused XmlDocument, and reads
 * title, header and content children from each body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;

public class GuildEventInfo_MessageView : MonoBehaviour
{
	public RectTransform background;
	public List<GuildEventInfo_MessageBlock> messageBlocks;
	public List<MessageBlockData> messageDatas;
	XmlDocument document;
	public TextAsset testData;
	
	[ContextMenu("Test Load XML")]
	public void TestLoadXML()
	{
		SetUpData(testData.text);
	}
	
	[ContextMenu("Test Load XML")]
	public void TestSetUpAll()
	{
		SetUpAll(testData.text);
	}
	
	public void SetUpAll(string xmlText)
	{
		// Any text without "<?xml" falls back to testData, so testData must be assigned for that
		// path.
		if (xmlText.Contains("<?xml"))
		{
			SetUpData(xmlText);
		}
		else
		{
			SetUpData(testData.text);
		}

		if (messageBlocks.Count < messageDatas.Count) 
		{
			for(int i = messageBlocks.Count; i < messageDatas.Count; i++)
			{
				GuildEventInfo_MessageBlock block = GameObject.Instantiate(messageBlocks[0]);
				block.transform.SetParent(messageBlocks[0].transform.parent);
				block.transform.localScale = Vector3.one;
				block.transform.localEulerAngles = Vector3.zero;
				block.transform.localPosition = Vector3.zero;
				messageBlocks.Add(block);
			}
		}
		else 
		{
			for(int i = messageDatas.Count; i < messageBlocks.Count; i++)
			{
				messageBlocks[i].gameObject.SetActive(false);
			}
		}
		
		for(int i = 0; i < messageDatas.Count; i ++) 
		{
			messageBlocks[i].gameObject.SetActive(true);
			messageBlocks[i].SetUpData(messageDatas[i]);
		}
	}
	
	/// <summary>
	/// xmlデータをviewdataに変換します。
	/// </summary>
	public void SetUpData(string xmlText)
	{
		if (messageDatas==null) messageDatas = new List<MessageBlockData>();
		else messageDatas.Clear();
		
		if (document == null)
		{
			document = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the XML are not fetched.
			document.XmlResolver = null;
		}
		
		// Every single quote becomes a double quote, including apostrophes inside message text.
		xmlText = xmlText.Replace("'","\"");
        // This turns the literal two-character sequence backslash-n into a real newline before
        // parsing.
        xmlText = xmlText.Replace("\\n", "\n");
		document.LoadXml(xmlText);
		
		XmlNodeList body = document.GetElementsByTagName("body");
		if (body!=null && body.Count>0)
		{
			for(int i=0;i<body.Count;i++)
			{
				// The entry is added before its children are read, so a body with no recognised
				// elements still produces an empty block.
				MessageBlockData data = new MessageBlockData();
				messageDatas.Add(data);
				
				XmlNode pUserNode = body[i];	
				for(int child=0;child<pUserNode.ChildNodes.Count;child++)
				{
					XmlNode pNode = pUserNode.ChildNodes[child];
					// Only element children are read. If an element name repeats, the later one
					// overwrites the earlier one.
					if (pNode.NodeType == XmlNodeType.Element) 
					{
						XmlElement pElement = (XmlElement)pNode;
						switch(pElement.Name)
						{

						case "title":
							data.title = GetText_RemovedLineCode(pElement.InnerText);
								break;
						case "header":
							data.header = GetText_RemovedLineCode(pElement.InnerText);
								break;
						case "content":
							data.content = GetText_RemovedLineCode(pElement.InnerText);
							break;
						default:
							break;
						}
					}
				}
			}
		}
	}

    // サーバーから送られてくる改行コード(\r\n)を削除して、文字列を返します。
    private string GetText_RemovedLineCode(string pText)
    {
        // Only one trailing and then one leading CRLF are removed. Example: "\r\nabc\r\n" becomes
        // "abc", and "\r\n\r\nabc" becomes "\r\nabc".
        string _tempText = pText;
        if (_tempText.EndsWith("\r\n")) {
            _tempText = _tempText.Substring(0, _tempText.Length - 2);
        }
        if (_tempText.StartsWith("\r\n")) {
            _tempText = _tempText.Substring(2, _tempText.Length - 2);
        }

        return _tempText;
    }
}
