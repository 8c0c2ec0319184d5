/*
 * One recycled row of the gift list. Setup stores a TreasureBoxData and writes its description,
 * quantity, deadline, icon and item name, and shows the contents button only for treasure boxes.
 * The receive callback gets the gift's id and the contents callback gets its master id, both read
 * from Data at click time, so a reused row reports its latest gift.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.Sound;

using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.Home.Gift;
using Scramble.Lib.Util;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Home.Gift
{	
	public class MenuParts_GiftBox : InfinityBaseItem
	{
		public TreasureBoxData Data {
			get;
			private set;
		}

		/// <summary>
		/// ボタンの有効化／無効化を切り替える処理
		/// </summary>
		public bool isEnableBtn {
			// Disables the button components while both buttons stay visible.
			set {
				m_receiveBtn.enabled = value;
				m_treasureDetailBtn.GetButton().enabled = value;
			}
		}

		#region SerializeFields

		[SerializeField]
		private UnityEngine.UI.Text m_item;
		
		[SerializeField]
		private UnityEngine.UI.Text m_quantity;
		
		[SerializeField]
		private UnityEngine.UI.Text m_title;

		[SerializeField]
		private UnityEngine.UI.Text m_time;

		[SerializeField]
		private UnityEngine.UI.Text m_timeAt;

		
		[SerializeField]
		private MenuParts_ItemIcon m_itemIcon;

		[SerializeField]
		private UnityEngine.UI.Button m_receiveBtn;

		[SerializeField]
		private MenuParts_ButtonSwitch m_treasureDetailBtn;

		#endregion SerializeFields

		#region Public Methods

		public void Setup(TreasureBoxData data) {
			Data = data;
			SetText(data);
			SetItem(data);
			SetBtn(data);
		}

		public void SetReceiveBtnCallback(Action<int> onClickCB) {
			// Clearing keeps a reused row from running the previous callback or sound again.
			m_receiveBtn.onClick.RemoveAllListeners();
			m_receiveBtn.onClick.AddListener(() => {
				onClickCB(Data.id);
			});
			// The sound comes from the ButtonSetSe on the receive button and is resolved once per
			// call.
			SoundResource sound = SoundNameList.GetResource(m_receiveBtn.GetComponent<ButtonSetSe>().GetSE());
			m_receiveBtn.onClick.AddListener(()=>{
				SoundSystem.instance.Play(sound);	
			});
		}

		public void SetTreasureDetailBtnCallback( Action<int> onClickCB )
		{
			m_treasureDetailBtn.SetOnListener( ()=> {
				onClickCB(Data.master_id);
			} );
		}

		#endregion Public Methods

		#region Private Methods

		private void SetItem(TreasureBoxData data) {
			m_itemIcon.SetupIconWithTreasureBoxData(data);
			// The name is read from the icon, so SetupIconWithTreasureBoxData must run first.
			m_item.text = m_itemIcon.ItemName;
		}

		[SerializeField]
		private string m_NotExistDeadline = "期限なし";

		private void SetText(TreasureBoxData data) {
			m_title.text = data.description_multiline;
			m_quantity.text = data.quantity.ToString();
			// A deadline of zero means none: the time-at label hides and the configurable
			// no-deadline text shows. Any other value is cast to ulong and formatted by
			// RealTimeManager.LeftTimeString.
			if (data.deadline != 0) {
				m_timeAt.gameObject.SetActive(true);
				string deadline = RealTimeManager.LeftTimeString((ulong)data.deadline);
				m_time.text = deadline;
			} else {
				m_timeAt.gameObject.SetActive(false);
				m_time.text = this.m_NotExistDeadline;
			}
		}

		/// <summary>
		/// 宝箱(RewardMasterData.eRewardType.TreasureBox)の場合は、内容物表示アイコンを表示
		/// それ以外は非表示とする
		/// </summary>
		/// <param name="data">Data.</param>
		private void SetBtn( TreasureBoxData data )
		{
			m_treasureDetailBtn.gameObject.SetActive( data.type_enum == RewardMasterData.eRewardType.TreasureBox );
		}

		#endregion Private Methods
	}
}
