/*
 * Fills one event banner with its image, a click handler that reports the cluster id, and the time
 * left until the event closes.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Scramble.Game.World.EventQuest
{
public class MenuParts_EventQuest : MonoBehaviour
{
	public Animator animator
	{
		get
		{
			return this.m_animator;
		}
	}

	[SerializeField]
	private ScrambleImage m_image;

	[SerializeField]
	private Button m_btn;

	[SerializeField]
	private Text m_eventTypeText;

	[SerializeField]
	private Text m_timeText;

	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private string m_timeStr = "終了まであと{0}";

	public void Setup(EventQuestClusterData data, Action<int> selectIdCB)
	{
		AssetManager instance = AssetManager.Instance;
		Sprite sprite = instance.GetAsset("singleassets/" + data.banner_image_url, typeof(Sprite)) as Sprite;
		this.m_image.SetSprite(sprite, null);
		// Listeners accumulate across Setup calls; the list creates a fresh instance for each
		// banner.
		this.m_btn.onClick.AddListener(delegate ()
		{
			selectIdCB(data.id);
		});
		// closed_at is cast to ulong, and the formatted remaining time fills the {0} slot of
		// m_timeStr.
		string str = RealTimeManager.LeftTimeString((ulong)data.closed_at, false);
		this.m_timeText.text = string.Format(this.m_timeStr, str);
	}

}
}
