/*
 * Shows one quest-skip result entry: a count label, a box icon loaded by the box data's image
 * name, and one instantiated icon per treasure. Init rebuilds the icons, and hides them when they
 * are to be animated. OpenAnimation then reveals the icons one by one, waits on card performances,
 * plays header point effects, and reports progress through its two callbacks. Init, OpenAnimation
 * and Release all work on the same icon list, so Init must run before OpenAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

using Scramble.Game.Battle;
using Scramble.Game.Result;
using Scramble.Lib.Util;
using Scramble.Game.Common.Performance;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.World.Common.Skip
{
	public class QuestSkipResultNode : InfinityBaseItem
	{
		[SerializeField]
		private RectTransform m_trans;
		[SerializeField]
		private RectTransform m_parentTrans;

		[SerializeField]
		private Text m_remunerationCountText;
		[SerializeField]
		private Image m_remunerationIcon;

		[SerializeField]
		private MenuParts_SkipResultItemIcon m_itemIconPrefab;

		[SerializeField]
		private int  m_oneRowHeight       = 400;
		[SerializeField]
		private int  m_twoRowHeight       = 680;
		[SerializeField]
		private int  m_scrollSize         = 280;
		[SerializeField]
		private int  m_treasuresRowCount  = 4;
		[SerializeField]
		private int  m_treasuresRowMax    = 10;

		[SerializeField]
		private Animation m_titleAnime;
		[SerializeField]
		private Text m_nameText;

		/// <summary>
		/// Owns one instantiated icon. Calling Init again destroys the previous object first, so
		/// one holder never keeps two icons alive.
		/// </summary>
		[System.Serializable]
		private class ResultTreasure
		{
			private GameObject m_itemObj = null;
			private MenuParts_SkipResultItemIcon m_resultItemIcon = null;

			public GameObject itemObj { get { return m_itemObj; } }
			public MenuParts_SkipResultItemIcon ResultItemIcon { get { return m_resultItemIcon; } }
			
			public void Init (SkipTreasuresData data ,MenuParts_SkipResultItemIcon prefab ,RectTransform parentTrans,bool isAnime)
			{
				if(m_itemObj != null) Object.Destroy(m_itemObj);

				MenuParts_SkipResultItemIcon skipit = UnityEngine.Object.Instantiate( prefab ) as MenuParts_SkipResultItemIcon;

				if ( skipit != null ){

					m_itemObj = skipit.gameObject;
					// Hidden when animating so that OpenAnimation can reveal it with its Get
					// trigger; shown at once otherwise.
					m_itemObj.SetActive(!isAnime);
					UGUIUtil.BindTransform( parentTrans,skipit.transform );

					skipit.Setup(data,isAnime,false);
					m_resultItemIcon = skipit;
				}
			}

			public void Release()
			{
				if(m_itemObj != null) Object.Destroy(m_itemObj);
			}
		}

		/// <summary>
		/// Label template captured from the UI on the first Init. Later calls restore it, so the
		/// count goes into the template rather than into an already filled label.
		/// </summary>
		private string m_initText = string.Empty;
		private string m_treasureBoxName = string.Empty;
		private SkipTreasuresData[] m_skipTreasuresDataList;
		private SkipTreasureBoxData m_treasureBoxData;
		private List<ResultTreasure> m_treasureList
			= new List<ResultTreasure>();

		private int m_itemCount;

		public int scrollSize { get { return m_scrollSize; } }
		public SkipTreasuresData[] skipTreasuresDataList { get { return m_skipTreasuresDataList; } }
		public SkipTreasureBoxData treasureBoxData { get { return m_treasureBoxData; } }

		public void Init( int count, SkipTreasuresData[] treasuresDataList, SkipTreasureBoxData boxData, bool isAnime)
		{
			m_skipTreasuresDataList = treasuresDataList;
			m_treasureBoxData = boxData;
			if (string.IsNullOrEmpty(m_initText))
			{
				m_initText =  m_remunerationCountText.text;
			}
			else
			{
				m_remunerationCountText.text = m_initText;
			}

			m_treasureBoxName = boxData.image_name;
			AssetManager assetMng = AssetManager.Instance;
			Sprite sprite = assetMng.GetAsset("singleassets/" + boxData.image_name, typeof(Sprite)) as Sprite;
			if (m_remunerationIcon != null && sprite != null) m_remunerationIcon.sprite = sprite;

			// Every letter n in the template becomes the count; for example, count 3 turns each n
			// into 3.
			m_remunerationCountText.text = m_initText.Replace("n", count.ToString());

			m_itemCount = treasuresDataList.Length;

			// The old icon objects are destroyed before the list is cleared, because Clear alone
			// would leave them in the scene.
			if(m_treasureList != null)
			{
				foreach(var item in m_treasureList)
				{
					if(item != null) item.Release();
				}
			}
			m_treasureList.Clear();

			foreach(var item in treasuresDataList)
			{
				ResultTreasure sr = new ResultTreasure();
				sr.Init(item ,m_itemIconPrefab ,m_parentTrans ,isAnime);
				m_treasureList.Add(sr);
			}
		}

		public void PlayAnimation ()
		{
			gameObject.SetActive(true);
			m_titleAnime.Play();
		}

		public IEnumerator OpenAnimation(System.Action callback ,System.Action endCallBack = null)
		{
			gameObject.SetActive(true);
			m_titleAnime.Play();
			bool isGold = false;
			int goldCount = 0;
			for (int i = 0; i < m_itemCount; i++)
			{
				// Fires before every (m_treasuresRowCount * 2)th item except the first. With a row
				// count of 4 that is before items 8, 16 and 24, so the owner can scroll as new
				// rows appear.
				if(i != 0 && i % (m_treasuresRowCount * 2) == 0) callback();
				yield return new WaitForSeconds(0.5f);
				m_treasureList[i].itemObj.SetActive(true);
				m_treasureList[i].ResultItemIcon.animator.SetTrigger("Get");

				Vector2 pos = new Vector2(0.0f,0.0f);

				if(m_treasureList[i].ResultItemIcon.skipItemData.type == (int)RewardMasterData.eRewardType.Card)
				{
					// The loop pauses until the performance's close delegate sets this, so the
					// next item is not revealed until the performance closes.
					bool isClose = false;
				
					if(m_treasureList[i].ResultItemIcon.skipItemData.is_new)
					{
						Menu_CommonPerformance.Instance.Setup_FirstGetCard(m_treasureList[i].ResultItemIcon.skipItemData.master_id ,delegate {isClose = true;} );
					}
					else
					{
						Menu_CommonPerformance.Instance.Setup_LimitBreak(m_treasureList[i].ResultItemIcon.skipItemData.master_id,m_treasureList[i].ResultItemIcon.skipItemData.quantity ,m_treasureList[i].ResultItemIcon.skipItemData.card_overlap_result.soul,delegate{ isClose = true;});
					}
					while(!isClose)
						yield return null;
				}
				else if(m_treasureList[i].ResultItemIcon.skipItemData.type == (int)RewardMasterData.eRewardType.Gold)
				{
					// Gold is only summed here; it is shown once after the loop as a single effect
					// with the total.
					isGold = true;
					goldCount += m_treasureList[i].ResultItemIcon.skipItemData.quantity;
				}
				else if(m_treasureList[i].ResultItemIcon.skipItemData.type == (int)RewardMasterData.eRewardType.EXP)
				{
					Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.EXP, pos, m_treasureList[i].ResultItemIcon.skipItemData.quantity);	
				}
				else if(m_treasureList[i].ResultItemIcon.skipItemData.type == (int)RewardMasterData.eRewardType.RedStone)
				{
					Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, pos, m_treasureList[i].ResultItemIcon.skipItemData.quantity);	
				}
			}
			// The height is read after every icon has been shown, so it reflects the final layout.
			itemHeight = (int)m_trans.GetHeight();

			// Without gold, the header is reloaded instead of playing a gold effect.
			if(isGold)
				Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, Vector2.zero, goldCount);
			else
				Menu_Header.Instance.Reload();	
			
			if(endCallBack != null) endCallBack();
		}

		/// <summary>
		/// Destroys the icon objects but leaves the holders in the list; the next Init releases
		/// them again and clears the list.
		/// </summary>
		public void Release()
		{
			if(m_treasureList != null)
			{
				foreach(var item in m_treasureList)
				{
					if(item != null) item.Release();
				}
			}
		}

		public override void Reload(InfinityScrollView infinity, int _index)
		{
			base.Reload(infinity, _index);
		}

		public override void SelfReload()
		{
			base.SelfReload();
		}
		
	}
}
