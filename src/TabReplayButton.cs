using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

public class TabReplayButton : TabButton
{
	/// <summary> ボタン画像 </summary>
	[SerializeField]
	private ScrambleImage m_buttonImage;
	
	/// <summary> オン時のボタン表示画像 </summary>
	[SerializeField]
	private Sprite m_onButtonSprite;
	
	/// <summary> オン時のボタン表示アルファ画像 </summary>
	[SerializeField]
	private Sprite m_onButtonAlphaSprite;

	/// <summary> オフ時のボタン表示画像 </summary>
	[SerializeField]
	private Sprite m_offButtonSprite;
	
	/// <summary> オフ時のボタン表示アルファ画像 </summary>
	[SerializeField]
	private Sprite m_offButtonAlphaSprite;

	/// <summary> ボタン影 </summary>
	[SerializeField]
	private Shadow m_shadow;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init(TabViewItem pTabView, System.Action<TabViewItem> OnClickTabButton)
	{
		base.Init(pTabView, OnClickTabButton);
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	public override void UpdateView()
	{
		base.UpdateView();
	}

	/// <summary>
	/// アクティブ時の見た目
	/// </summary>
	public override void SetActive(bool isActive)
	{
		// Sprite, alpha sprite and shadow are always switched together so the on and off looks
		// never mix.
		m_buttonImage.sprite = isActive ? m_onButtonSprite : m_offButtonSprite;
		m_buttonImage.alphaSprite = isActive ? m_onButtonAlphaSprite : m_offButtonAlphaSprite;
		// Active tabs cast a black shadow downward in screen space and inactive ones a white
		// shadow upward, giving a pressed or raised look.
		m_shadow.effectDistance = isActive ? new Vector2(0f, 2f) : new Vector2(0f, -2f);
		m_shadow.effectColor = isActive ? Color.black : Color.white;
	}

	/// <summary>
	/// 自分自身に関する破棄処理
	/// </summary>
	public override void DestroySelf()
	{
		// Destroys the whole GameObject, not just this component.
		Destroy(gameObject);
	}
}
