/*
 * Holds the inspector-configured official content entries, each a type label and URL. The instance
 * that ran Awake most recently is published through the static accessor.
 */
using UnityEngine;

public class OfficialContentManager : MonoBehaviour {

    [System.Serializable]
    public class ContentData
    {
        public string type;
        public string url;
    }

    static OfficialContentManager m_instance;
    public static OfficialContentManager instance{
        get { return m_instance; }
    }
	[SerializeField] private OfficialContentManager.ContentData[] m_contentDataList;
	public OfficialContentManager.ContentData[] contentDataList{
		get { return m_contentDataList; }
	}

    void Awake()
    {
		m_instance = this;
    }

}
