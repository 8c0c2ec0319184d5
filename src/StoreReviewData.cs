/*
 * Keeps whether the store review prompt was handled, as a small JSON object stored in
 * SettingOnStrage under the key "Review". LoadOrCreateDefault must run first: it either reads the
 * stored JSON or writes a default record. SaveStoreReviewData then flips the flag and writes it
 * back, and DeleteStoreReviewData removes the stored value.
 */
using UnityEngine;
using Scramble.Game.LocalSetting;

/// <summary>
/// Store review data.
/// </summary>
public class StoreReviewData : MonoBehaviour
{
	/// <summary>
	/// 保存先キー.
	/// </summary>
	public static string  ReviewStr = "Review";

	/// <summary>
	/// Serializable is required for JsonUtility to write and read isReview.
	/// </summary>
	[System.Serializable]
	public class StrageStoreReviewData
	{
		public bool  isReview;

		public StrageStoreReviewData()
		{
			isReview = false; 
		}
	}

	/// <summary>
	/// レビュー状態データ.
	/// </summary>
	private static StrageStoreReviewData m_reviewData;
	/// <summary>
	/// Null until LoadOrCreateDefault has run.
	/// </summary>
	public static StrageStoreReviewData reviewData
	{
		get
		{ 
			return m_reviewData;
		}
	}

	public static void LoadOrCreateDefault()
	{
		string  str = SettingOnStrage.instance.GetValue(ReviewStr);
		// A missing or empty stored value counts as first use: a default record with isReview
		// false is created and written at once, so later loads read JSON.
		if( str == null || str.Length == 0 )
		{ 
			m_reviewData = new StrageStoreReviewData();
			SettingOnStrage.instance.SetValue(ReviewStr, JsonUtility.ToJson(m_reviewData) );
		}
		else
		{ 
			m_reviewData = JsonUtility.FromJson<StrageStoreReviewData>(str); 
		}
	}

	/// <summary>
	/// Depends on LoadOrCreateDefault having set m_reviewData; it always stores true and has no way
	/// to store false.
	/// </summary>
	public static void SaveStoreReviewData()
	{ 
		m_reviewData.isReview = true;
		SettingOnStrage.instance.SetValue(ReviewStr, JsonUtility.ToJson(m_reviewData)); 
	}
	
	/// <summary>
	/// Removes only the stored value; m_reviewData in memory keeps its current contents until the
	/// next LoadOrCreateDefault.
	/// </summary>
	public static void DeleteStoreReviewData()
	{
		string str = SettingOnStrage.instance.GetValue(ReviewStr);
		if( str != null && 0 < str.Length ){  SettingOnStrage.instance.DeleteValue(ReviewStr);  }
	}
}
