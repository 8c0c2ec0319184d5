/*
 * Deck area of the sortie screen. It waits for a DeckView to be handed in, chooses between the
 * player's own decks and a set of fixed decks based on the scene arguments, and keeps an error
 * text for ban cards, a wrong lord on fixed-lord sub quests and the deck's own errors. Setup
 * stores the callbacks and scene arguments and starts Init, which waits frame by frame until
 * OnInstanceDeckView assigns the view. Clicks on cards or the lord either open the fixed deck
 * dialog or move to the Servant scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Api;
using Scramble.Game.Common.OutGame.DeckView;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Game.Battle.Deck;

namespace Scramble.Game.SelectDeck
{
	public class DeckSelectPlate : MonoBehaviour
	{
		/// <summary>
		/// Shown when the pooled fixed deck list has one entry or fewer.
		/// </summary>
		[SerializeField]
		private GameObject m_deckFixedAlertObject;
		[SerializeField]
		private FixedDeckSelectPlate m_deckFixedSelecPlate;
		/// <summary>
		/// コールバックを取得する場合は必ずこちらから取得すること
		/// </summary>
		public DeckView.ChangeDeckEvent onChangeDeck
		{
			// This and the other view-backed properties read m_DeckView, which stays null until
			// OnInstanceDeckView runs.
			get { return m_DeckView.onChangeDeck; }
		}

		/// <summary>
		/// 今使っているデッキ
		/// </summary>
		public int DeckNo
		{
			get { return m_DeckView.currentDeckNo; }
		}

		public int LordId
		{
			get { return m_DeckView.currentDeckLordId; }
		}

		//編成データ
		public AbstractUserDeckList DeckList
		{
			get { return m_DeckView.DeckList; }
		}

		public AbstractUserDeckData NowSelectDeck
		{
			get { return DeckList.GetDeck( DeckNo ); }
		}

		public string DeckErrorText
		{
			get { return m_DeckErrorText; }
		}

		public bool IsDeckError
		{
			// True whenever CheckDeckStatus has left any message, for example the ban card
			// message.
			get { return !string.IsNullOrEmpty( m_DeckErrorText ); }
		}

		/// <summary>
		/// レベル制限でほかのものを選択できないのか
		/// </summary>
		public bool EnableLevelLimited
		{
			get { return m_DeckView.EnableLevelLimited; }
		}


		private DeckView					m_DeckView;					//デッキビュー
		private SceneRoot_SortieReady.eBattleType	m_eBattleType;				//戦闘タイプ

		/// <summary>
		/// Messages from CheckDeckStatus, joined by newlines; empty means the deck passed every
		/// check.
		/// </summary>
		private string m_DeckErrorText;

		/// <summary>
		/// バトルに必要な引数、Setupで使う
		/// </summary>
		Dictionary<string, object> m_SceneArg;

		/// <summary>
		/// 最後に戻った時に編成を維持するため。
		/// </summary>
		public static Dictionary<string, System.Object> SceneArg;
		/// <summary>
		/// Called after each deck change and once more at the end of Init.
		/// </summary>
		Action m_DeckChangeCallBack;
		Action<StaticDeckData> m_staticDeckChangeCallBack;
		/// <summary>
		/// Length of the pooled fixed deck list, set in Init; OpenStaticSelectDialog opens the
		/// dialog only when it is above one.
		/// </summary>
		int m_staticDeckCount;

		/// <summary>
		/// Fixed decks taken from the staticDecks scene argument; left null when one or fewer
		/// exist, which OnDeckChange checks before indexing.
		/// </summary>
		StaticDeckData[] m_staticDeckData;

		/// <summary>
		/// 指定デッキ対応
		/// </summary>
		/// <param name="onDeckChangeCB"></param>
		/// <param name="onStaticDeckChangeCB"></param>
		public void Setup( Dictionary<string, object> sceneArg, SceneRoot_SortieReady.eBattleType type,
			Action onDeckChangeCB,
			Action<StaticDeckData> onStaticDeckChangeCB
		)
		{
			this.SetupCallBacks( onDeckChangeCB, onStaticDeckChangeCB );
			m_SceneArg = sceneArg;
			// The static SceneArg holds the same dictionary reference, so later changes such as
			// the BackDirect flag are visible through it.
			SceneArg = m_SceneArg;

			//必要な情報をセット
			m_eBattleType = type;			
			StartCoroutine( Init() );
		}

		/// <summary>
		/// コールバックなどの初期化だけ行う。
		/// デッキ初期化の前に必ず呼ぶ!
		/// </summary>
		/// <param name="onDeckChangeCB"></param>
		public void SetupCallBacks(Action onDeckChangeCB, Action<StaticDeckData> onStaticDeckChangeCB )
		{
			m_DeckChangeCallBack = onDeckChangeCB;
			m_staticDeckChangeCallBack = onStaticDeckChangeCB;
		}	

		public void OnClickDeckCard(Scramble.Game.Common.Card.CardView card)
		{
			OnClickDeck();
		}
		public void OnClickDeckLord()
		{
			OnClickDeck();
		}

		public void OnDeckChange( int index )
		{
			// The selector icon and the error text update for any index; the fixed deck callback
			// fires only when the fixed deck array exists and the index lies within it.
			this.m_deckFixedSelecPlate.ChangeSelectIcon(index);			
			CheckDeckStatus();

			if (m_staticDeckChangeCallBack != null && m_staticDeckData != null && index < m_staticDeckData.Length ) 
			{
				var staticDeckData = this.m_staticDeckData.ElementAt(index);
				m_staticDeckChangeCallBack( staticDeckData );
			}
		}

		/// <summary>
		/// デッキビュープレハブ読み込みコールバック
		/// </summary>
		public void OnInstanceDeckView( GameObject go )
		{
			m_DeckView = go.GetComponent<DeckView>();
			// OnDeckChange is added before the lambda, so the error text is already refreshed when
			// m_DeckChangeCallBack runs.
			m_DeckView.onChangeDeck.AddListener( OnDeckChange );
			m_DeckView.onChangeDeck.AddListener( ( int x ) =>
			  {//コールバック
			  	if(m_DeckChangeCallBack != null)
				{
					m_DeckChangeCallBack();
				}
			  } );
		}

		public IEnumerator Init()
		{
			//　データを受け取るまで何もしない。
			//　受け取ったら以下を実行できるようにする
			while ( m_DeckView == null )
			{
				yield return null;
			}

			//初期化開始
			switch ( m_eBattleType )
			{
				case SceneRoot_SortieReady.eBattleType.SingleQuest://クエストバトル
				case SceneRoot_SortieReady.eBattleType.EventQuest://イベント
				case SceneRoot_SortieReady.eBattleType.SubQuest://サブイベント
				case SceneRoot_SortieReady.eBattleType.RateBattle://ランクバトル
				case SceneRoot_SortieReady.eBattleType.PromotionBattle://昇格バトル
				case SceneRoot_SortieReady.eBattleType.GuildEventBattle://ギルドイベントバトル
				case SceneRoot_SortieReady.eBattleType.EventBattle:// 降臨討伐
				case SceneRoot_SortieReady.eBattleType.ColiseumBattle://闘技場バトル
					break;
			}

			AbstractUserDeckList deckList = null;

			object staticDecks = null;
			bool isStaticDeck = false;

			// Both fixed deck widgets start hidden, and only the static deck branch below shows
			// one of them.
			this.m_deckFixedAlertObject.SetActive( false );
			this.m_deckFixedSelecPlate.gameObject.SetActive( false );

			// The presence of the staticDecks key decides the path; the fixed deck list itself
			// comes from the pool.
			if ( m_SceneArg.TryGetValue( "staticDecks", out staticDecks ) )
			{
				isStaticDeck = true;
				deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.StaticDeckData) as AbstractUserDeckList;

				this.m_staticDeckCount	= deckList.Length;

				// With zero or one fixed deck there is nothing to choose, so only the alert is
				// shown.
				bool hasSelectAlart = deckList.Length <= 1;
				

				if( hasSelectAlart )
				{					
					this.m_deckFixedAlertObject.SetActive( hasSelectAlart ); 

				}
				else
				{
					this.m_deckFixedAlertObject.SetActive( hasSelectAlart ); 
					this.m_deckFixedSelecPlate.gameObject.SetActive( !hasSelectAlart );

					var staticDeckMasterDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.StaticDeckMasterData).GetDataAll<StaticDeckMasterData>();					
					this.m_staticDeckData = staticDecks as StaticDeckData[];

					// Keeps only the master entries whose id appears in the scene's fixed decks,
					// in master order.
					var suitStaticDeckMasterDatas = staticDeckMasterDatas.Where( w => 
					                                       this.m_staticDeckData.FirstOrDefault( f => f.static_deck_id == w.id ) != null ).ToArray();

					// The key comes from GetSelectedStaticDeckKey, so a stored choice is looked up
					// per quest or per battle.
					var staticDeckId = StaticDeckData.GetSelectedStaticDeckId( GetSelectedStaticDeckKey() );

					var selectIndex = System.Array.FindIndex( this.m_staticDeckData, f => f.static_deck_id == staticDeckId );
					
					// An unknown or missing stored id falls back to the first deck.
					if( selectIndex < 0 )
					{
						selectIndex = 0;
					}

					this.m_deckFixedSelecPlate.Setup( suitStaticDeckMasterDatas, selectIndex );

					// Deck ids are one-based here: a selectIndex of 2 activates deck id 3.
					deckList.SetActiveDeckId( selectIndex + 1 );
				}				
			}
			else
			{
				deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as AbstractUserDeckList;
			}

			bool isTournamentRule = false;

			// isTournamentRule stays false when the key is absent; a present value must be a bool
			// or the cast throws.
			if ( m_SceneArg.ContainsKey( "isTournamentRule" ) )
			{
				isTournamentRule = ( bool )m_SceneArg[ "isTournamentRule" ];
			}

			var isOnClick = isStaticDeck == false;

			m_DeckView.Init( deckList, false, isTournamentRule, isOnClick, isStaticDeck, false );
			m_DeckView.Setup( deckList, false, isTournamentRule, isOnClick, isStaticDeck );
			// Card clicks and lord clicks on the current plate both route to OnClickDeck.
			m_DeckView.currentDeckPlate.onClickCard.AddListener( this.OnClickDeckCard );
			m_DeckView.currentDeckPlate.onClickLordButton.AddListener( this.OnClickDeckLord );

			// Error text is computed for the initial deck, and the change callback runs once even
			// though no switch happened.
			CheckDeckStatus();

			if(m_DeckChangeCallBack != null)
			{
				m_DeckChangeCallBack();
			}
		}

		public void OpenStaticSelectDialog()
		{
			// With one or fewer fixed decks no dialog opens, and the callback gets null at once.
			if( m_staticDeckCount <= 1 )
			{
				if ( m_staticDeckChangeCallBack != null )
				{
					m_staticDeckChangeCallBack( null );
				}

				return;
			}

			ScrambleDialogUtil.ShowDialog_FixedDeckSelect( m_staticDeckData,
			( deck ) =>
			{
				// A null deck leaves the current deck in place but is still passed to the
				// callback.
				if ( deck != null )
				{
					var index = System.Array.IndexOf( this.m_staticDeckData, deck );
					this.m_DeckView.OnClickDeckIndexButton( index );
				}

				if ( m_staticDeckChangeCallBack != null )
				{
					m_staticDeckChangeCallBack( deck );
				}
			}
			 );
		}

		private void OnClickDeck()
		{
			switch ( m_eBattleType )
			{
				case SceneRoot_SortieReady.eBattleType.SingleQuest://クエストバトル
				case SceneRoot_SortieReady.eBattleType.EventQuest://イベント
				case SceneRoot_SortieReady.eBattleType.SubQuest://サブイベント
				case SceneRoot_SortieReady.eBattleType.RateBattle://ランクバトル
				case SceneRoot_SortieReady.eBattleType.PromotionBattle://昇格バトル
				case SceneRoot_SortieReady.eBattleType.GuildEventBattle://ギルドイベントバトル
				case SceneRoot_SortieReady.eBattleType.EventBattle:// 降臨討伐
				case SceneRoot_SortieReady.eBattleType.ColiseumBattle://闘技場バトル
					break;
			}

			// Fixed-deck scenes open the chooser; otherwise the scene arguments, now with
			// BackDirect set, go to the Servant scene.
			if ( m_SceneArg.ContainsKey( "staticDecks" ) )
			{
				OpenStaticSelectDialog();
			}
			else
			{
				m_SceneArg[ "BackDirect" ] = true;
				SceneChanger.Instance.Change( "Servant", m_SceneArg );
			}
		}		

		void CheckDeckStatus()
		{
			// Reset first, so each run rebuilds the messages from the current deck alone.
			this.m_DeckErrorText = string.Empty;

			bool isExistBanCardInDeck = false;
			var cards = this.NowSelectDeck.GetCardList();
			List<UserCardData> banCardList = new List<UserCardData>();
			foreach( var card in cards )
			{
				var card_master = card.GetCardMaster();
				if( card_master != null )
				{
					// Quest types test is_single_ban; every other battle type tests is_battle_ban.
					// Cards without master data are skipped.
					if( m_eBattleType == SceneRoot_SortieReady.eBattleType.SingleQuest ||
					    m_eBattleType == SceneRoot_SortieReady.eBattleType.SubQuest ||
					    m_eBattleType == SceneRoot_SortieReady.eBattleType.EventQuest )
					{
						if(card_master.is_single_ban == true)
						{
							isExistBanCardInDeck = true;
							banCardList.Add( card );
						}
					}
					else if(card_master.is_battle_ban == true)
					{
						isExistBanCardInDeck = true;
						banCardList.Add( card );
					}
				}
			}

			if( isExistBanCardInDeck == true )
			{
				// The ban dialog opens on every check that finds a banned card, including each
				// deck change.
				ScrambleDialogUtil.ShowDialog_BanCardList(banCardList.ToArray());
				if ( !string.IsNullOrEmpty( this.m_DeckErrorText ) )
				{
					this.m_DeckErrorText += "\n";
				}

				this.m_DeckErrorText += string.Format( "デッキに使用禁止カードが含まれています" );
			}

			//ロード自由クエスト以外はロードの固定チェック
			if(m_eBattleType == SceneRoot_SortieReady.eBattleType.SubQuest)
			{
				object obj;
				// The fixed lord check needs the subQuestData argument; without it no lord message
				// is added.
				if( m_SceneArg.TryGetValue( "subQuestData", out obj ) )
				{
					var subQuestData = ((SubQuestMasterData)obj);
					var eventQuestClusterData = SubQuestClusterData.GetWithId(subQuestData.event_quest_cluster_id);

					// Example: with fixed_lord_id 3 and another lord selected, a line naming lord
					// 3's master name is added.
					if (LordId != eventQuestClusterData.fixed_lord_id)
					{
				    	if ( !string.IsNullOrEmpty( this.m_DeckErrorText ) )
						{
							this.m_DeckErrorText += "\n";
						}

						this.m_DeckErrorText += string.Format( "このクエストのロードは{0}固定です", LordMasterData.GetMaster(eventQuestClusterData.fixed_lord_id).name );
					}
				}
			}

			// The deck's own validation text is appended last, after a newline if earlier messages
			// exist.
			if ( this.NowSelectDeck.IsDeckFine == false )
			{
				if ( !string.IsNullOrEmpty( this.m_DeckErrorText ) )
				{
					this.m_DeckErrorText += "\n";
				}

				this.m_DeckErrorText += this.NowSelectDeck.DeckErrorText;
			}
		}

		string GetSelectedStaticDeckKey()
		{
			var selectedStaticDeckKey = string.Empty;

			// Keys look like "SubQuest-12" for quest types, built from questId, or the type name
			// plus the battle id for battles; other types return an empty string.
			switch ( this.m_eBattleType )
			{
				case SceneRoot_SortieReady.eBattleType.SingleQuest://クエストバトル
				case SceneRoot_SortieReady.eBattleType.EventQuest://イベント
				case SceneRoot_SortieReady.eBattleType.SubQuest://サブイベント

					// questId must be in the scene arguments, or the indexer throws
					// KeyNotFoundException.
					selectedStaticDeckKey = this.m_eBattleType.ToString() + "-" + m_SceneArg["questId"];
					break;

				case SceneRoot_SortieReady.eBattleType.EventBattle:// 降臨討伐
				case SceneRoot_SortieReady.eBattleType.ColiseumBattle://闘技場バトル
					var eventBattle = m_SceneArg[ "battleMasterData" ] as EventBattleData;
					selectedStaticDeckKey = this.m_eBattleType.ToString() + "-" + eventBattle.id;
					break;

					
			}

			return selectedStaticDeckKey;
		}
	}
}
