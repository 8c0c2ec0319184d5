/*
 * Shows progress of a fragment event toward its reward levels with a fill gauge, point counts, the
 * next reward icon and a completed effect. Setup either draws the current point total at once or,
 * when given an earlier total, runs PointGauge to count up from it one point per frame. Each time
 * the count reaches a bracket's maximum, PointGauge plays the reward sound and switches to the
 * next bracket. UseTicketCallback gets the earlier total by reading the cluster before refreshing
 * event data from the server, so clusterId must be set first. The world mask is turned on while
 * points count and turned off at the end.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Scramble.Game.World.EventQuest
{
public class MenuParts_EventQuestGauge : MonoBehaviour
{
	public int clusterId
	{
		set
		{
			this.m_clusterId = value;
		}
	}

	[SerializeField]
	private Text m_rewardNoText;

	[SerializeField]
	private Text m_allFragmentNoText;

	[SerializeField]
	private Text m_nextFragmentNoText;

	[SerializeField]
	private Image m_gaugeImage;

	[SerializeField]
	private MenuParts_ItemIcon m_itemIcon;

	[SerializeField]
	private GameObject m_nextIcon;

	[SerializeField]
	private GameObject m_allGetEffect;

	[SerializeField]
	private Animation m_allGetAnim;

	[SerializeField]
	private GameObject m_cardEffectObj;

	[SerializeField]
	private GameObject m_gaugeEffectObj;

	private int m_clusterId;

	public void Setup(EventQuestClusterData data, int prevEventPoint)
	{
		this.m_cardEffectObj.SetActive(false);
		this.m_gaugeEffectObj.SetActive(false);
		// -1 means there is no earlier total to animate from.
		if (prevEventPoint != -1)
		{
			base.StartCoroutine(this.PointGauge(data, prevEventPoint));
		}
		else
		{
			int minPoint = data.GetMinPoint(data.event_point);
			int maxPoint = data.GetMaxPoint(data.event_point);
			int lastPoint = data.GetLastPoint();
			EventFragmentRewardData nextData = data.GetNextData(data.event_point);
			// With no next reward record, the texts and icon are left unchanged.
			if (nextData == null)
			{
				return;
			}
			this.SetText(data.event_point, minPoint, maxPoint, lastPoint, nextData.level, data.rewards.Length);
			this.SetItem(nextData.reward, lastPoint <= data.event_point);
			this.SetComplete(lastPoint <= data.event_point, false);
		}
	}

	public IEnumerator UseTicketCallback()
	{
		// Only fragment events are handled, and the old point total is read before the refresh
		// call so the count-up can start from it.
		EventQuestClusterData oldData = EventQuestClusterData.GetWithId(this.m_clusterId);
		if (oldData.event_type_enum != EventQuestClusterData.EventType.Fragment)
		{
			yield break;
		}
		int prevEventPoint = oldData.event_point;
		yield return Apis.Api_GetEventQuest();
		EventQuestClusterData newData = EventQuestClusterData.GetWithId(this.m_clusterId);
		if (newData == null)
		{
			yield break;
		}
		this.Setup(newData, prevEventPoint);
		yield break;
	}

	private IEnumerator PointGauge(EventQuestClusterData data, int prevEventPoint)
	{
		EventFragmentRewardData nextData = data.GetNextData(prevEventPoint);
		int workPoint = prevEventPoint;
		int minPoint = data.GetMinPoint(prevEventPoint);
		int maxPoint = data.GetMaxPoint(prevEventPoint);
		int allMaxPoint = data.GetLastPoint();
		this.SetText(workPoint, minPoint, maxPoint, allMaxPoint, nextData.level, data.rewards.Length);
		this.SetItem(nextData.reward, allMaxPoint <= workPoint);
		this.SetComplete(allMaxPoint <= workPoint, false);
		// The starting state is shown for half a second before counting begins.
		yield return new WaitForSeconds(0.5f);

		SoundResource pointRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_POINT);
		pointRes.isLoop = true;
		// No mask or loop sound starts if the previous total has already reached the last
		// threshold.
		if (workPoint < allMaxPoint)
		{
			World.Common.WorldMask.Instance.ForseSetActive(true);
			SoundSystem.instance.Play(pointRes, null, 0f);
		}
		while (workPoint < data.event_point)
		{
			workPoint++;
			this.SetText(workPoint, minPoint, maxPoint, allMaxPoint, nextData.level, data.rewards.Length);
			// At a bracket's maximum, the loop sound stops, the effects go off for one frame and
			// back on so they restart, the reward sound plays, and after one second the next
			// reward and bounds are recomputed from the current point. Counting from 8 to 13 with
			// a maximum of 10 runs this step at 10, then counts 11 to 13 against the bracket data
			// for 10.
			if (maxPoint - workPoint == 0)
			{
				SoundSystem.instance.Stop(pointRes, true, 0f);
				this.m_gaugeEffectObj.SetActive(false);
				this.m_cardEffectObj.SetActive(false);
				yield return null;
				this.m_cardEffectObj.SetActive(true);
				this.m_gaugeEffectObj.SetActive(true);
				SoundResource rewardGetRes = SoundNameList.GetResource(SoundNameList.SE.FRAGMENT_EVENT_QUEST_GET_ITEM);
				SoundSystem.instance.Play(rewardGetRes, null, 0f);
				yield return new WaitForSeconds(1f);
				nextData = data.GetNextData(workPoint);
				minPoint = data.GetMinPoint(workPoint);
				maxPoint = data.GetMaxPoint(workPoint);
				this.SetText(workPoint, minPoint, maxPoint, allMaxPoint, nextData.level, data.rewards.Length);
				this.SetItem(nextData.reward, allMaxPoint <= workPoint);
				this.SetComplete(allMaxPoint <= workPoint, true);
				// The loop sound resumes only if points remain and the last threshold has not been
				// reached.
				if (workPoint < data.event_point && workPoint < allMaxPoint)
				{
					SoundSystem.instance.Play(pointRes, null, 0f);
				}
			}
			yield return null;
		}
		World.Common.WorldMask.Instance.ForseSetActive(false);
		SoundSystem.instance.Stop(pointRes, true, 0f);
		yield break;
	}

	/// <summary>
	/// Shows the raw total, then the reward count as level-1 over the number of rewards; past the
	/// last threshold, work is clamped and level itself is shown. For example, min 10, max 20 and
	/// work 15 give 5 remaining and a fill of 0.5.
	/// </summary>
	private void SetText(int work, int min, int max, int allMax, int level, int length)
	{
		this.m_allFragmentNoText.text = "×" + work;
		this.m_rewardNoText.text = level - 1 + "/" + length;
		if (allMax < work)
		{
			work = allMax;
			this.m_rewardNoText.text = level + "/" + length;
		}
		this.m_nextFragmentNoText.text = (max - work).ToString();
		this.m_gaugeImage.fillAmount = (float)(work - min) / (float)(max - min);
	}

	private void SetItem(RewardMasterData data, bool allGet)
	{
		// Once all rewards are taken the icon is not refreshed; SetComplete hides it.
		if (allGet)
		{
			return;
		}
		this.m_itemIcon.SetupIconWithRewardMasterData(data);
	}

	private void SetComplete(bool allGet, bool nowComplete)
	{
		this.m_itemIcon.gameObject.SetActive(!allGet);
		this.m_nextIcon.SetActive(!allGet);
		this.m_allGetEffect.SetActive(allGet);
		// The completion animation is enabled only when completion happens during the count-up,
		// not when the screen opens already complete.
		this.m_allGetAnim.enabled = nowComplete;
		if (allGet && nowComplete)
		{
			base.StartCoroutine(this.PlayCompleteSE());
		}
	}

	/// <summary>
	/// Waits 1.3 seconds, plays the success sound and releases the world mask; PointGauge also
	/// releases it when its loop ends.
	/// </summary>
	private IEnumerator PlayCompleteSE()
	{
		yield return new WaitForSeconds(1.3f);
		SoundResource res = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_SUCCESS);
		SoundSystem.instance.Play(res, null, 0f);
		World.Common.WorldMask.Instance.ForseSetActive(false);
		yield break;
	}
}
}
