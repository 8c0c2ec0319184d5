/*
 * Static helpers that each open one game dialog through the shared DialogManager singleton and
 * return the created component, so callers can keep configuring it. Nearly every method follows
 * the same three steps: pick a name string, call CreateDialog<T> with that name and a boolean
 * flag, then pass the arguments to the dialog's own Open, Setup or InitDataAndView before
 * returning. The class keeps no state; shared state lives in DialogManager.Instance and in the
 * returned dialogs. The common-dialog region builds DialogCommon prompts with title, message,
 * height and button handlers, then replaces the back-tap listeners so back acts like one of the
 * buttons.
 */
using System;
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Battle;
using Scramble.Lib.Sound;
using Scramble.Game.Common.Menu;
using Scramble.Game.Common;
using Scramble.Game.Battle.Matching;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Scramble.Game.World.Common.Skip;
using Scramble.Game.World;
using Scramble.Game.Home;


/// <summary>
/// OCMでに使用するDIALOG群に直接アクセスする.
/// このスクリプトはOCMに依存するので取り扱いにご注意ください
/// </summary>
public class ScrambleDialogUtil
{

	#region dialog

	/// <summary>
	/// 全ダイアログを閉じる.
	/// </summary>
	public static void ClearAllDialogs()
	{
		// 表示中のダイアログを非表示にする（ダイアログ中でカードタップされた時など）
		DialogManager.Instance.ClearAllDialogs();
	}


	/// <summary>
	/// ダイアログ表示：固定デッキ選択
	/// 既存のDecklistを表示
	/// </summary>
	/// <param name="staticDeckData">Static deck data.</param>
	/// <param name="onSelect">On select.</param>
	public static DialogFixedDeckSelect ShowDialog_FixedDeckSelect(StaticDeckData[] staticDeckData, System.Action<StaticDeckData> onSelect)
	{
		// CreateDialog receives the name string and the component type separately, so renaming one
		// never renames the other. This method and the deck-copy one below pass false as the
		// second CreateDialog argument, while most shop dialogs further down pass true.
		string strDlgName = "Dialog_FixedDeckSelect";
		DialogFixedDeckSelect dlg = DialogManager.Instance.CreateDialog<DialogFixedDeckSelect>(strDlgName, false);
		// The deck array and the selection callback go to Open unchanged; how an empty array or a
		// null callback is handled is left to DialogFixedDeckSelect.
		dlg.Open(staticDeckData, onSelect);
		return dlg;
	}


	/// <summary>
	/// ダイアログ表示：デッキコピー
	/// </summary>
	/// <param name="onDeckCopy">On deck copy.</param>
	public static DialogDeckCopy ShowDialog_DeckCopy(UserMyDeckData deckData, int currentDeckId, int deckIndex = -1, System.Action onDeckCopy = null)
	{
		// The optional parameters default to deckIndex -1 and no callback, and both are forwarded
		// as given, so a caller that omits deckIndex sends -1 into Open.
		string strDlgName = "Dialog_DeckCopy";
		DialogDeckCopy dlg = DialogManager.Instance.CreateDialog<DialogDeckCopy>(strDlgName, false);
		dlg.Open(deckData, currentDeckId, deckIndex, onDeckCopy);
		return dlg;
	}


	/// <summary>
	///  クラン情報.
	/// </summary>
	/// <returns>The dialog guild event info.</returns>
	/// <param name="sceneRoot_Guild">Scene root guild.</param>
	public static Dialog_GuildEventInfo ShowDialog_GuildEventInfo( SceneRoot_Guild sceneRoot_Guild )
	{
		string strDlgName = "Dialog_GuildEventInfo";
		Dialog_GuildEventInfo dlg = DialogManager.Instance.CreateDialog<Dialog_GuildEventInfo>(strDlgName, false);
		// The guild scene root is stored on the dialog before InitDataAndView runs, so that
		// reference is already set when the dialog builds its view.
		dlg.sceneRoot_GuildRef = sceneRoot_Guild;
		dlg.InitDataAndView ();
		return dlg;
	}


	/// <summary>
	/// クラン マーク選択.
	/// </summary>
	/// <returns>The dialog guild emblem select.</returns>
	/// <param name="pOnIconSelected">On icon selected.</param>
	public static Dialog_GuildEmblemSelect ShowDialog_GuildEmblemSelect(System.Action<ListItemGuildIconSelect> pOnIconSelected )
	{
		string strDlgName = "Dialog_GuildEmblemSelect";
		// Only the icon-selected callback is handed over; unlike the guild information dialogs, no
		// scene root is assigned here.
		Dialog_GuildEmblemSelect dlg = DialogManager.Instance.CreateDialog<Dialog_GuildEmblemSelect>(strDlgName, false);
		dlg.InitDataAndView (pOnIconSelected);
		return dlg;
	}

	/// <summary>
	/// バトルルール選択.
	/// </summary>
	/// <returns>The dialog battle room rule select.</returns>
	/// <param name="pOnUserDecideBatteRule">On user decide battle rule.</param>
	public static Dialog_BattleRoomRuleSelect ShowDialog_BattleRoomRuleSelect(System.Action<MatchingManager.eRule> pOnUserDecideBatteRule)
	{
		string strDlgName = "Dialog_BattleRoomRuleSelect";
		// The callback receives the MatchingManager.eRule value picked in the dialog and is passed
		// straight into InitDataAndView.
		Dialog_BattleRoomRuleSelect dlg = DialogManager.Instance.CreateDialog<Dialog_BattleRoomRuleSelect>(strDlgName, false);
		dlg.InitDataAndView(pOnUserDecideBatteRule);
		return dlg;
	}

	/// <summary>
	/// クラン対抗戦：対戦部屋の選択肢画面
	/// </summary>
	/// <returns>The dialog mimic battle select.</returns>
	/// <param name="pOnUserDecideBatteRule">On user decide battle.</param>
	public static Dialog_MimicBattleSelect ShowDialog_BattleRoomSelect(System.Action<BattleMasterData> pOnUserDecideBatteRule)
	{
		// The name given to CreateDialog is Dialog_MimicBattleSelect even though the method is
		// called ShowDialog_BattleRoomSelect, so searching by method name will not find this
		// string.
		string strDlgName = "Dialog_MimicBattleSelect";
		Dialog_MimicBattleSelect dlg = DialogManager.Instance.CreateDialog<Dialog_MimicBattleSelect>(strDlgName, false);
		// From this helper the second InitDataAndView argument is always null; only the
		// battle-choice callback is supplied.
		dlg.InitDataAndView(pOnUserDecideBatteRule, null);
		return dlg;
	}



	/// <summary>
	/// クラン情報\クランイベントの合計ポイント表示（クランメンバー別にポイント表示）
	/// </summary>
	/// <returns>The dialog guild event member points.</returns>
	/// <param name="guildEventInfoRef">Guild event info.</param>
	public static Dialog_GuildEvent_MembersRanking ShowDialog_GuildEvent_MembersRanking( GuildEventInfo guildEventInfoRef, GuildBase guilBaseRef, SceneRoot_Guild sceneRoot_Guild)
	{
		string strDlgName = "Dialog_GuildEvent_MembersRanking";
		Dialog_GuildEvent_MembersRanking dlg = DialogManager.Instance.CreateDialog<Dialog_GuildEvent_MembersRanking>(strDlgName, false);
		// The scene root is set first, and then both the event info and the guild base are
		// forwarded, following the same order as the other guild dialogs in this file.
		dlg.sceneRoot_GuildRef = sceneRoot_Guild;
		dlg.InitDataAndView (guildEventInfoRef, guilBaseRef);
		return dlg;
	}


	/// <summary>
	///  クラン\クランイベントの対戦履歴画面を表示
	/// </summary>
	/// <returns>The dialog guild mimic battle history.</returns>
	/// <param name="pViewData">View data.</param>
	public static Dialog_Guild_MimicBattleHistory ShowDialog_Guild_MimicBattleHistory( AbstractData pViewData)
	{
		string strDlgName = "Dialog_Guild_MimicBattleHistory";
		// The view data is typed as the base AbstractData, so any subclass the history dialog
		// accepts passes through without a cast here.
		Dialog_Guild_MimicBattleHistory dlg = DialogManager.Instance.CreateDialog<Dialog_Guild_MimicBattleHistory>(strDlgName, false);
		dlg.InitDataAndView (pViewData);
		return dlg;
	}

	/// <summary>
	/// クラン情報.
	/// </summary>
	/// <returns>The dialog guild information.</returns>
	/// <param name="viewGuildBase">View guild base.</param>
	/// <param name="viewGuildMembers">View guild members.</param>
	/// <param name="sceneRoot_Guild">Scene root guild.</param>
	public static Dialog_GuildInformationBase ShowDialog_GuildInformationBase( GuildBase viewGuildBase, GuildMember[] viewGuildMembers, SceneRoot_Guild sceneRoot_Guild )
	{
		// A null guild, or one whose IsGuildDataValid returns false, makes the method return null
		// without creating any dialog. Callers must check the result before using it.
		if (viewGuildBase == null || !viewGuildBase.IsGuildDataValid ())
		{
			// ギルドが登録されていない場合
			return null;
		}

		// The name string Dialog_GuildInformation differs from the component type
		// Dialog_GuildInformationBase; the two are kept in step by hand.
		string strDlgName = "Dialog_GuildInformation";
		Dialog_GuildInformationBase dlg = DialogManager.Instance.CreateDialog<Dialog_GuildInformationBase>(strDlgName, false);
		dlg.sceneRoot_GuildRef = sceneRoot_Guild;
		dlg.InitDataAndView (viewGuildBase, viewGuildMembers);
		return dlg;
	}



	/// <summary>
	/// クランメンバー（プレイヤー）情報.（選択したクランメンバー情報で）
	/// </summary>
	/// <returns>The dialog guild member information.</returns>
	/// <param name="viewGuildBase">View guild base.</param>
	/// <param name="viewGuildMember">View guild member.</param>
	/// <param name="sceneRoot_Guild">Scene root guild.</param>
	public static Dialog_GuildPlayerProfile ShowDialog_GuildMemberInformation( GuildBase viewGuildBase, GuildMember[] viewGuildMembers,  GuildMember viewGuildMember, UserData viewUserData, UserCardData[] viewUserCardsData, AbstractUserDeckData viewUserDeckData, LordSetData viewUserLordData,  SceneRoot_Guild sceneRoot_Guild, Dialog_GuildInformationBase openFromDialog )
	{
		string strDlgName = "Dialog_GuildPlayerProfile";
		Dialog_GuildPlayerProfile dlg = DialogManager.Instance.CreateDialog<Dialog_GuildPlayerProfile>(strDlgName, false);
		dlg.sceneRoot_GuildRef = sceneRoot_Guild;
		// openFromDialog records which information dialog opened this profile. It and the scene
		// root are both set before InitDataAndView, which then receives all seven view values in a
		// single call.
		dlg.openFromDialog = openFromDialog;
		dlg.InitDataAndView (viewGuildBase, viewGuildMembers, viewGuildMember, viewUserData, viewUserCardsData, viewUserDeckData, viewUserLordData);
		return dlg;
	}

	/// <summary>
	/// クランメンバー（プレイヤー）情報.
	/// フル情報で設定できる.
	/// </summary>
	/// <returns>The dialog guild member information.</returns>
	/// <param name="viewdata">View data.</param>
	public static Dialog_GuildPlayerProfile ShowDialog_GuildMemberInformation( GuildMemberViewData viewdata )
	{
		string strDlgName = "Dialog_GuildPlayerProfile";
		Dialog_GuildPlayerProfile dlg = DialogManager.Instance.CreateDialog<Dialog_GuildPlayerProfile>(strDlgName, false);
		// This overload passes one GuildMemberViewData bundle and sets neither sceneRoot_GuildRef
		// nor openFromDialog, so both keep whatever value the newly created dialog starts with.
		dlg.InitDataAndView (viewdata);
		return dlg;
	}



	/// <summary>
	/// 自分プレイヤー情報.
	/// </summary>
	/// <returns>The dialog my player profile.</returns>
	public static Dialog_GuildPlayerProfile ShowDialog_MyPlayerProfile()
	{
		string strDlgName = "Dialog_GuildPlayerProfile";
		Dialog_GuildPlayerProfile dlg = DialogManager.Instance.CreateDialog<Dialog_GuildPlayerProfile>(strDlgName, false);
		// Both references are cleared explicitly. This marks the profile as opened neither from a
		// guild scene nor from another dialog, in contrast to the member-information overload.
		dlg.sceneRoot_GuildRef = null;
		dlg.openFromDialog = null;

		// 表示情報をセット
		GuildBase 			pData = GuildBase.GetMyGuildInfo ();
		// The local player's guild, member list, own member entry, active-deck lord set and user
		// data are each read through GuildBase static getters rather than passed in by the caller.
		GuildMember[] 		pGuildMembers = GuildBase.GetSelfGuildMembers();
		GuildMember 		pGuildMember = GuildBase.GetMyGuildMember ();
		LordSetData			pLordSet = GuildBase.GetMyActiveDeckLordData ();
		UserData			pUserData = GuildBase.GetMyUserData ();

		// The deck list is fetched from the ServerDataPool cache by data type and cast with as, so
		// a pooled object of any other type becomes null at this point.
		UserMyDeckList		myDeckList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData ) as UserMyDeckList;
		// active_deck_no selects the deck twice: GetDeck supplies its card list, and Search on the
		// deck_no field supplies the deck record itself. For example, with active_deck_no 2 both
		// lookups target deck number 2.
		UserCardData[]		pUserCards = myDeckList.GetDeck( pUserData.active_deck_no ).GetCardList();
		AbstractUserDeckData pUserDeckData = myDeckList.Search ("deck_no", pUserData.active_deck_no) as UserMyDeckData;
		// The gathered values go into the same seven-argument InitDataAndView used by the guild
		// member overload, so the player's own profile renders through the same path.
		dlg.InitDataAndView (pData, pGuildMembers, pGuildMember, pUserData, pUserCards, pUserDeckData, pLordSet);

		return dlg;
	}

	/// <summary>
	/// クラン編集
	/// </summary>
	/// <returns>The dialog guild edit.</returns>
	/// <param name="sceneRoot_Guild">Scene root guild.</param>
	public static Dialog_GuildEdit ShowDialog_GuildEdit( SceneRoot_Guild sceneRoot_Guild, Dialog_GuildInformationBase openFromDialog )
	{
		string strDlgName = "Dialog_GuildEdit";
		Dialog_GuildEdit dlg = DialogManager.Instance.CreateDialog<Dialog_GuildEdit>(strDlgName, false);
		dlg.sceneRoot_GuildRef = sceneRoot_Guild;
		// The edit dialog keeps both the scene root and the originating information dialog before
		// it initializes, the same pattern as the member profile.
		dlg.openFromDialog = openFromDialog;
		dlg.InitDataAndView ();
		return dlg;
	}


	/// <summary>
	/// カード選択ダイアログ表示
	/// </summary>
	public static Dialog_UserCardSelect ShowDialog_UserCardSelect()
	{
		// The dialog is created and returned with no Open or setup call, so the caller has to
		// configure the card selection dialog.
		string strDlgName = "Dialog_UserCardSelect";
		Dialog_UserCardSelect dlg = DialogManager.Instance.CreateDialog<Dialog_UserCardSelect>(strDlgName, false);

		return dlg;
	}

	/// <summary>
	/// カード選択画面　詳細表示
	/// </summary>
	public static DialogCommon ShowDialog_UserCardSelectHelp()
	{
		string strDlgName = "Dialog_UserCardSelectHelp";
		DialogCommon dlg = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);

		// The single button gets an empty label, and its handler only closes this dialog, passing
		// the tapped button object to OnClose. The lambda captures dlg, so it always acts on this
		// instance.
		dlg.SetOneButton
		(
			string.Empty,
			(GameObject btn) =>
			{
				dlg.OnClose(btn);
			}
		);
		return dlg;
	}

	/// <summary>
	/// ストーンショップ表示
	/// </summary>
	public static Dialog_StoneShop ShowDialog_StoneShop( System.Action callback = null )
	{
		string strDlgName = "Dialog_StoneShop";
		Dialog_StoneShop dlg = DialogManager.Instance.CreateDialog<Dialog_StoneShop>(strDlgName,true);
		// The cast fixes which Open overload the null binds to, so the shop opens with no callback
		// of its own.
		dlg.Open ( (System.Action)null );
		// The close-complete callback is assigned only when one is given. With null, whatever
		// OnCloseCompleteCallback the dialog already holds stays in place.
		if(callback != null){
			dlg.OnCloseCompleteCallback = callback;
		}
		return dlg;
	}

	/// <summary>
	/// 星石ショップ表示
	/// </summary>
	public static Dialog_StoneShop ShowDialog_StoneShop(ShopStoneData[] dataList, System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_StoneShop";
		Dialog_StoneShop dlg = DialogManager.Instance.CreateDialog<Dialog_StoneShop>(strDlgName,true);
		// This overload hands the price list and the buy callback to Open. Unlike the overload
		// above, it does not touch OnCloseCompleteCallback.
		dlg.Open(dataList, buyCallBack);	
		return dlg;
	}
		
	/// <summary>
	/// 生年月日確認画面表示
	/// </summary>
	public static Dialog_AgeVerification ShowDialog_AgeVerification( System.Action callback = null )
	{
		string strDlgName = "Dialog_AgeVerification";
		Dialog_AgeVerification dlg = DialogManager.Instance.CreateDialog<Dialog_AgeVerification>(strDlgName,true);
		// The callback is forwarded to Open even when it is null. The overload below adds a preset
		// year and month.
		dlg.Open ( callback );
		return dlg;
	}
	/// <summary>
	/// 生年月日確認画面表示
	/// </summary>
	public static Dialog_AgeVerification ShowDialog_AgeVerification(int year, int month, System.Action callback = null)
	{
		string strDlgName = "Dialog_AgeVerification";
		Dialog_AgeVerification dlg = DialogManager.Instance.CreateDialog<Dialog_AgeVerification>(strDlgName,true);
		dlg.Open ( year, month, callback );
		return dlg;
	}
	/// <summary>
	/// 生年月日確認画面表示
	/// </summary>
	public static Dialog_AgeVerificationConfirmation ShowDialog_AgeVerificationConfirmation(int year, int month, System.Action callback = null)
	{
		// This confirmation step takes the same year, month and callback as the overload above but
		// creates a separate confirmation component under its own name.
		string strDlgName = "Dialog_AgeVerificationConfirmation";
		Dialog_AgeVerificationConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_AgeVerificationConfirmation>(strDlgName,true);
		dlg.Open( year, month, callback );
		return dlg;
	}

	/// <summary>
	/// 星石購入結果表示
	/// </summary>
	public static Dialog_StoneBuyResult ShowDialog_StoneBuyResult(PurchaseManager.PURCHASE_RESULT result, int id, System.Action closeCallBack = null)
	{
		string strDlgName = "Dialog_StoneBuyResult";
		Dialog_StoneBuyResult dlg = DialogManager.Instance.CreateDialog<Dialog_StoneBuyResult>(strDlgName,true);
		// The purchase result enum, the item id and the close callback are passed straight to
		// Open; which text appears for each result is decided inside Dialog_StoneBuyResult.
		dlg.Open(result, id, closeCallBack);	
		return dlg;
	}
		
	/// <summary>
	/// ゴールドショップ表示
	/// </summary>
	public static Dialog_GoldShop ShowDialog_GoldShop( System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_GoldShop";
		Dialog_GoldShop dlg = DialogManager.Instance.CreateDialog<Dialog_GoldShop>(strDlgName,true);
		// The gold shop without a list forwards only the buy callback, which may be null; the
		// overload below adds a preloaded ShopGoldData array.
		dlg.Open(buyCallBack);	
		return dlg;
	}	
		
	/// <summary>
	/// ゴールドショップ表示
	/// </summary>
	public static Dialog_GoldShop ShowDialog_GoldShop(ShopGoldData[] dataList, System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_GoldShop";
		Dialog_GoldShop dlg = DialogManager.Instance.CreateDialog<Dialog_GoldShop>(strDlgName,true);
		dlg.Open(dataList, buyCallBack);	
		return dlg;
	}	
		
	/// <summary>
	/// カードパックショップ表示
	/// </summary>
	public static Dialog_PackShop ShowDialog_PackShop()
	{
		string strDlgName = "Dialog_PackShop";
		Dialog_PackShop dlg = DialogManager.Instance.CreateDialog<Dialog_PackShop>(strDlgName,true);
		// As with the stone shop, the null is cast to System.Action so the call binds to the Open
		// overload that takes a callback.
		dlg.Open((System.Action)null);	
		return dlg;
	}	
		
	/// <summary>
	/// カードパックショップ表示
	/// </summary>
	public static Dialog_PackShop ShowDialog_PackShop(ShopPackData[] dataList, System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_PackShop";
		Dialog_PackShop dlg = DialogManager.Instance.CreateDialog<Dialog_PackShop>(strDlgName,true);
		dlg.Open(dataList, buyCallBack);	
		return dlg;
	}	

	/// <summary>
	/// アイテムショップ表示
	/// </summary>
	public static Dialog_ItemShop ShowDialog_ItemShop()
	{
		string strDlgName = "Dialog_ItemShop";
		Dialog_ItemShop dlg = DialogManager.Instance.CreateDialog<Dialog_ItemShop>(strDlgName,true);
		// Open takes no arguments here. The two overloads below add a preloaded item list with a
		// buy callback, or an item list with a passport list and a close callback.
		dlg.Open();
		return dlg;
	}	
		
	/// <summary>
	/// アイテムショップ表示
	/// </summary>
	public static Dialog_ItemShop ShowDialog_ItemShop(ShopItemData[] dataList, System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_ItemShop";
		Dialog_ItemShop dlg = DialogManager.Instance.CreateDialog<Dialog_ItemShop>(strDlgName,true);
		dlg.Open(dataList, buyCallBack);	
		return dlg;
	}	
	/// <summary>
	/// アイテムショップ表示
	/// </summary>
	public static Dialog_ItemShop ShowDialog_ItemShop(ShopItemData[] dataList, ShopGachaPassportData[] passList,System.Action closeCallBack = null)
	{
		string strDlgName = "Dialog_ItemShop";
		Dialog_ItemShop dlg = DialogManager.Instance.CreateDialog<Dialog_ItemShop>(strDlgName,true);
		// In this overload the trailing callback is named closeCallBack and travels with a
		// passport list, so it is not the same role as the buy callback of the two-argument
		// version.
		dlg.Open(dataList, passList, closeCallBack);	
		return dlg;
	}	


	/// <summary>
	/// ガチャパスショップ表示
	/// </summary>
	public static Dialog_PremiumShop ShowDialog_PremiumShop(ShopGachaPassportData[] passList,System.Action closeCallBack = null)
	{
		// The premium shop opens either from a passport list or, in the next overload, from a
		// single ShopPremiumData record. Both forward an optional close callback.
		string strDlgName = "Dialog_PremiumShop";
		Dialog_PremiumShop dlg = DialogManager.Instance.CreateDialog<Dialog_PremiumShop>(strDlgName,true);
		dlg.Open(passList,closeCallBack);	
		return dlg;
	}	
		
	/// <summary>
	/// ガチャパスショップ表示
	/// </summary>
	public static Dialog_PremiumShop ShowDialog_PremiumShop(ShopPremiumData data,System.Action closeCallBack = null)
	{
		string strDlgName = "Dialog_PremiumShop";
		Dialog_PremiumShop dlg = DialogManager.Instance.CreateDialog<Dialog_PremiumShop>(strDlgName,true);
		dlg.Open(data,closeCallBack);	
		return dlg;
	}	
		
	/// <summary>
	/// Opens the gacha passport shop with a bare Open call; the overload below supplies a ready
	/// passport array instead.
	/// </summary>
	public static Dialog_GachaPassportShop ShowDialog_PassShop()
	{
		string strDlgName = "Dialog_GachaPassportShop";
		Dialog_GachaPassportShop dlg = DialogManager.Instance.CreateDialog<Dialog_GachaPassportShop>(strDlgName,true);
		dlg.Open();
		return dlg;
	}	
		
	/// <summary>
	/// Same name and component as above, but the passport array is passed to Open.
	/// </summary>
	public static Dialog_GachaPassportShop ShowDialog_PassShop(ShopGachaPassportData[] datalist)
	{
		string strDlgName = "Dialog_GachaPassportShop";
		Dialog_GachaPassportShop dlg = DialogManager.Instance.CreateDialog<Dialog_GachaPassportShop>(strDlgName,true);
		dlg.Open(datalist);	
		return dlg;
	}	
	/// <summary>
	/// アイテム購入画面.(カードストーン用)
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cardName">Card name.</param>
	/// <param name="priceList">Price list.</param>
	/// <param name="callback">Callback.</param>
	public static Dialog_ElementBuyConfirmation ShowDialog_ElementBuyConfirmation(ShopCardData data, string cardName, CardPricesData[] priceList, System.Action<ShopCardData> callback = null)
	{
		// The name string starts with a lowercase e, unlike the component type
		// Dialog_ElementBuyConfirmation, so neither can be derived from the other. The callback
		// gets the ShopCardData back.
		string strDlgName = "Dialog_elementBuyConfirmation";
		Dialog_ElementBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ElementBuyConfirmation>(strDlgName,true);
		dlg.Open (data, cardName, priceList, callback);
		return dlg;
	}

	/// <summary>
	/// アイテム購入確認画面
	/// </summary>
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopGoldData data, int haveStone, int haveGold, System.Action callback = null)
	{
		// The ItemBuyConfirmation overloads create the same Dialog_ItemBuyConfirmation and differ
		// in which Open overload receives the data. This one passes the gold item together with
		// the current stone and gold counts.
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		dlg.Open (data, haveStone, haveGold, callback);
		return dlg;
	}
		
	/// <summary>
	/// アイテム購入確認画面
	/// </summary>
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopPackData data, int stone, int limitcount, bool isLimitOver, System.Action callback = null)
	{
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		// In the pack variant, limitcount and isLimitOver are passed to Open along with the stone
		// count.
		dlg.Open (data, stone, limitcount, isLimitOver, callback);
		return dlg;
	}
		
	/// <summary>
	/// アイテム購入確認画面
	/// </summary>
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopItemData data, int haveStone, int haveItem, System.Action buyCallBack = null)
	{
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		// The item variant passes the stone count and the held count of the item, with an optional
		// buy callback.
		dlg.Open (data, haveStone, haveItem, buyCallBack);
		return dlg;
	}

	/// <summary>
	/// アイテム購入確認画面
	/// </summary>
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopGachaPassportData data, int stone, System.Action callback)
	{
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		return dlg;
	}

	/// <summary>
	/// アイテム購入確認画面(ソウルショップ用)
	/// </summary>
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopCardData data, string cardName, int cardCount, string materialName, int materialCount, System.Action<ShopCardData> callback = null)
	{
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		// In the soul shop variant, the callback receives the ShopCardData back, and the card and
		// material names and counts all go to Open.
		dlg.Open ( data, cardName, cardCount, materialName, materialCount, callback);
		return dlg;
	}
		
	//デイリーショップ
	public static Dialog_ItemBuyConfirmation ShowDialog_ItemBuyConfirmation(ShopDailyData data, DailyShopNode.DailyDetailData detailData, System.Action<ShopDailyData> buyCallBack = null)
	{
		string strDlgName = "Dialog_ItemBuyConfirmation";
		Dialog_ItemBuyConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyConfirmation>(strDlgName,true);
		// The daily shop variant forwards the DailyShopNode detail record together with the data,
		// and its callback also receives the ShopDailyData.
		dlg.Open( data, detailData, buyCallBack );	
		return dlg;
	}

	/// <summary>
	/// 購入失敗画面
	/// </summary>
	public static Dialog_BuyFailed ShowDialog_ItemBuyFailed( string message = null, System.Action callback = null )
	{
		string strDlgName = "Dialog_BuyFailed";
		Dialog_BuyFailed dlg = DialogManager.Instance.CreateDialog<Dialog_BuyFailed>(strDlgName,true);
		// message defaults to null and is forwarded as is, so any fallback text for a null message
		// comes from Dialog_BuyFailed.
		dlg.Open ( message,callback );
		return dlg;
	}
		
	/// <summary>
	/// ストーン不足画面
	/// </summary>
	public static Dialog_NotEnoughStone ShowDialog_NotEnoughStone( string itemName, int userStoneCount , bool isCompensationStone, System.Action callback = null )
	{
		// Five helpers share the Dialog_NotEnoughStone name and type, and each picks a different
		// Open overload, or Open_BuyStone, by argument types. This one passes the item name, the
		// current stone count and a compensation-stone flag.
		string strDlgName = "Dialog_NotEnoughStone";
		Dialog_NotEnoughStone dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughStone>(strDlgName,true);
		dlg.Open ( itemName, userStoneCount, isCompensationStone, callback );
		return dlg;
	}

	/// <summary>
	/// 星石のみ不足用.
	/// 文言指定：商品購入で、星石が足りない場合のみの条件で呼び出す
	/// </summary>
	/// <returns>The dialog not enough stone.</returns>
	/// <param name="message">Message.</param>
	/// <param name="userStoneCount">User stone count.</param>
	/// <param name="callback">Callback.</param>
	public static Dialog_NotEnoughStone ShowDialog_NotEnoughStone2( string message, int userStoneCount, System.Action callback = null )
	{
		string strDlgName = "Dialog_NotEnoughStone";
		Dialog_NotEnoughStone dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughStone>(strDlgName,true);
		// Unlike the other helpers sharing this dialog, this one calls Open_BuyStone with a
		// ready-made message and the stone count.
		dlg.Open_BuyStone ( message, userStoneCount, callback );
		return dlg;
	}
		
	//対象が不足していて、画面遷移させる
	public static Dialog_NotEnoughStone ShowDialog_NotEnoughStone( string itemName, string materialName, int materialCount, System.Action callback = null )
	{
		string strDlgName = "Dialog_NotEnoughStone";
		Dialog_NotEnoughStone dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughStone>(strDlgName,true);
		// The material name and count are passed here. The second parameter being a string is what
		// separates this overload from the message, materialType and materialCount version below,
		// whose second parameter is an int.
		dlg.Open ( itemName, materialName, materialCount, callback );
		return dlg;
	}

	//対象が不足していて、画面遷移させる(デイリー用)
	public static Dialog_NotEnoughStone ShowDialog_NotEnoughStone(DailyShopNode.DailyDetailData detailData, System.Action callback = null )
	{
		string strDlgName = "Dialog_NotEnoughStone";
		Dialog_NotEnoughStone dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughStone>(strDlgName,true);
		// The daily variant forwards only the detail record and the callback.
		dlg.Open (detailData, callback );
		return dlg;
	}

	/// <summary>
	/// 特定の条件で不足した場合(カード進化など)の表示用
	/// </summary>
	public static Dialog_NotEnoughStone ShowDialog_NotEnoughStone( string message, int materialType, int materialCount, System.Action callback = null )
	{
		string strDlgName = "Dialog_NotEnoughStone";
		Dialog_NotEnoughStone dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughStone>(strDlgName,true);
		// materialType is an int code handed to Open as is. Because the second parameter is an int
		// rather than a string, C# resolves calls to this overload instead of the material-name
		// one.
		dlg.Open ( message, materialType, materialCount, callback );
		return dlg;
	}
		
	/// <summary>
	/// ガチャパスを買えない時の表示
	/// </summary>
	public static Dialog_NotBuyGachaPath ShowDialog_NotBuyGachaPath( int remainingcount )
	{
		string strDlgName = "Dialog_NotBuyGachaPath";
		Dialog_NotBuyGachaPath dlg = DialogManager.Instance.CreateDialog<Dialog_NotBuyGachaPath>(strDlgName,true);
		// Only the remaining count is passed; the overload below also gives the passport data and
		// a remaining time as a long.
		dlg.Open ( remainingcount );
		return dlg;
	}
		
	/// <summary>
	/// ガチャパスを買えない時の表示
	/// </summary>
	public static Dialog_NotBuyGachaPath ShowDialog_NotBuyGachaPath( ShopGachaPassportData data , int remainingCount , long remainingTime)
	{
		string strDlgName = "Dialog_NotBuyGachaPath";
		Dialog_NotBuyGachaPath dlg = DialogManager.Instance.CreateDialog<Dialog_NotBuyGachaPath>(strDlgName,true);
		dlg.Open ( data, remainingCount, remainingTime);
		return dlg;
	}
			
	/// <summary>
	/// 購入アイテム表示
	/// </summary>
	public static Dialog_ItemBuyResult ShowDialog_ItemBuyResult( string itemname, int count, string unit = "", System.Action closeCallBack = null)
	{
		string strDlgName = "Dialog_ItemBuyResult";
		Dialog_ItemBuyResult dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyResult>(strDlgName,true);
		// unit defaults to an empty string, not null, and is forwarded with the count. Passing a
		// bool as the second argument selects the overload below instead.
		dlg.Open (itemname, count, unit, closeCallBack);
		return dlg;
	}		

	/// <summary>
	/// 購入アイテム表示
	/// </summary>
	public static Dialog_ItemBuyResult ShowDialog_ItemBuyResult( string itemname, bool isLimitOver, System.Action closeCallBack = null)
	{
		string strDlgName = "Dialog_ItemBuyResult";
		Dialog_ItemBuyResult dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyResult>(strDlgName,true);
		// Here isLimitOver takes the place of count and unit.
		dlg.Open (itemname, isLimitOver , closeCallBack);
		return dlg;
	}

		/// <summary>
		/// This variant adds isFree after name, count and unit. A call with a string, int, string
		/// and bool resolves here, because a bool cannot bind to the Action parameter of the first
		/// overload.
		/// </summary>
		public static Dialog_ItemBuyResult ShowDialog_ItemBuyResult( string name, int count, string unit, bool isFree, System.Action closeCallBack = null)
		{
				string strDlgName = "Dialog_ItemBuyResult";
				Dialog_ItemBuyResult dlg = DialogManager.Instance.CreateDialog<Dialog_ItemBuyResult>(strDlgName,true);
				dlg.Open (name, count, unit, isFree, closeCallBack);
				return dlg;
		}
			
	/// <summary>
	/// ガチャパス詳細表示
	/// </summary>
	public static Dialog_HelpGachaPath ShowDialog_HelpGachaPath()
	{
		// The gacha pass help uses the name Dialog_gachapass_detailed. The soul help below reuses
		// the same Dialog_HelpGachaPath component under another name.
		string strDlgName = "Dialog_gachapass_detailed";
		Dialog_HelpGachaPath dlg = DialogManager.Instance.CreateDialog<Dialog_HelpGachaPath>(strDlgName,true);
		dlg.Open();
		return dlg;
	}
		
	/// <summary>
	/// ソウル詳細表示
	/// </summary>
	public static Dialog_HelpGachaPath ShowDialog_HelpCard( string materialName)
	{
		string strDlgName = "Dialog_Helpsoulshop";
		Dialog_HelpGachaPath dlg = DialogManager.Instance.CreateDialog<Dialog_HelpGachaPath>(strDlgName,true);
		// Same component type as the gacha pass help, created under Dialog_Helpsoulshop and opened
		// with the material name, so one class serves both help screens.
		dlg.Open ( materialName );
		return dlg;
	}			

	/// <summary>
	/// シークレットガチャ上限商品表示
	/// </summary>
	public static Dialog_AppealShop ShowDialog_AppealShop(ShopGachaPassportData data, ShopGachaPassportNode node, string[] idList, System.Action buyCallBack)
	{
		string strDlgName = "Dialog_AppealShop";
		Dialog_AppealShop dlg = DialogManager.Instance.CreateDialog<Dialog_AppealShop>(strDlgName,true);
		// The two overloads differ only in whether a ShopGachaPassportNode is supplied; both pass
		// the id array and the required buy callback through.
		dlg.Open(data,node,idList,buyCallBack);	
		return dlg;
	}		
		
	/// <summary>
	/// シークレットガチャ上限商品表示
	/// </summary>
	public static Dialog_AppealShop ShowDialog_AppealShop(ShopGachaPassportData data, string[] idList, System.Action buyCallBack)
	{
		string strDlgName = "Dialog_AppealShop";
		Dialog_AppealShop dlg = DialogManager.Instance.CreateDialog<Dialog_AppealShop>(strDlgName,true);
		dlg.Open(data,idList,buyCallBack);	
		return dlg;
	}		
		
	/// <summary>
	/// プレミアムログインボーナス詳細
	/// </summary>
	public static Dialog_PremiumLoginDetail ShowDialog_PremiumLoginDetail(ShopGachaPassportData data)
	{
		string strDlgName = "Dialog_AppealShop_detailed";
		Dialog_PremiumLoginDetail dlg = DialogManager.Instance.CreateDialog<Dialog_PremiumLoginDetail>(strDlgName,true);
		// The name Dialog_AppealShop_detailed is paired with the Dialog_PremiumLoginDetail
		// component, and only the passport data is passed.
		dlg.Open(data);	
		return dlg;
	}

	/// <summary>
	/// ソウルリフレッシュ確認
	/// </summary>
	public static Dialog_SoulRefreshConfirmation ShowDialog_SoulRefreshConfirmation(ShopRefreshData data, int materialCount, System.Action refreshCallBack)
	{
		string strDlgName = "Dialog_SoulRefreshConfirmation";
		Dialog_SoulRefreshConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_SoulRefreshConfirmation>(strDlgName,true);
		// refreshCallBack has no default, so every caller must name it, though passing null still
		// compiles. It is forwarded with the refresh data and materialCount.
		dlg.Open ( data, materialCount, refreshCallBack);	
		return dlg;
	}
		
	/// <summary>
	/// パック詳細画面
	/// </summary>
	public static Dialog_PackDetail ShowDialog_PackDetail(ShopPackData data)
	{
		string strDlgName = "Dialog_PackDetail";
		Dialog_PackDetail dlg = DialogManager.Instance.CreateDialog<Dialog_PackDetail>(strDlgName,true);
		dlg.Open ( data );	
		return dlg;
	}
		
	/// <summary>
	/// アイテムパック詳細
	/// </summary>
	public static Dialog_ShopTreasureBoxDetail ShowDialog_ShopTreasureBoxDetail(int treasureBoxId)
	{
		string strDlgName = "Dialog_ShopTreasureBoxDetail";
		Dialog_ShopTreasureBoxDetail dlg = DialogManager.Instance.CreateDialog<Dialog_ShopTreasureBoxDetail>(strDlgName,true);
		// Opened by treasure box id with true as the CreateDialog flag. Dialog_TreasureBoxDetail
		// further down is also opened by id, but through Setup and with false.
		dlg.Open ( treasureBoxId );
		return dlg;
	}
		
	/// <summary>
	/// 購入履歴表示
	/// </summary>
	public static Dialog_PurChaseHistory ShowDialog_PurChaseHistory(PurChaseHistoryData data)
	{
		string strDlgName = "Dialog_PurChaseHistory";
		Dialog_PurChaseHistory dlg = DialogManager.Instance.CreateDialog<Dialog_PurChaseHistory>(strDlgName,true);
		// The purchase history record is passed to Open unchanged.
		dlg.Open ( data );
		return dlg;
	}

	/// <summary>
	/// お問い合わせ
	/// </summary>
	public static Dialog_ContactUs ShowDialog_ContactUs()
	{
		string strDlgName = "Dialog_ContactUs";
		Dialog_ContactUs dlg = DialogManager.Instance.CreateDialog<Dialog_ContactUs>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}

	/// <summary>
	/// 一括ダウンロード確認
	/// </summary>
	public static Dialog_BulkDownLoadConfirmation ShowDialog_BulkConfirmation()
	{
		string strDlgName = "Dialog_BulkDownLoadConfirmation";
		Dialog_BulkDownLoadConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_BulkDownLoadConfirmation>(strDlgName,true);
		// The bulk download confirmation, progress, error and success dialogs are four separate
		// helpers with no arguments. Each only creates its dialog and calls a bare Open, so any
		// ordering between them is left to the callers.
		dlg.Open ( );
		return dlg;
	}

	/// <summary>
	/// 一括ダウンロード
	/// </summary>
	public static Dialog_BulkDownLoad ShowDialog_BulkDownLoad()
	{
		string strDlgName = "Dialog_BulkDownLoad";
		Dialog_BulkDownLoad dlg = DialogManager.Instance.CreateDialog<Dialog_BulkDownLoad>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}


	/// <summary>
	/// 一括ダウンロード失敗
	/// </summary>
	public static Dialog_BulkDownLoadError ShowDialog_BulkDownLoadError()
	{
		string strDlgName = "Dialog_BulkDownLoadError";
		Dialog_BulkDownLoadError dlg = DialogManager.Instance.CreateDialog<Dialog_BulkDownLoadError>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}

	/// <summary>
	/// 一括ダウンロード完了
	/// </summary>
	public static Dialog_BulkDownLoadSuccess ShowDialog_BulkDownLoadSuccess()
	{
		string strDlgName = "Dialog_BulkDownLoadSuccess";
		Dialog_BulkDownLoadSuccess dlg = DialogManager.Instance.CreateDialog<Dialog_BulkDownLoadSuccess>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}


	/// <summary>
	/// キャッシュ削除
	/// </summary>
	public static Dialog_CacheClear ShowDialog_CacheClear()
	{
		string strDlgName = "Dialog_CacheClear";
		Dialog_CacheClear dlg = DialogManager.Instance.CreateDialog<Dialog_CacheClear>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}
		
	/// <summary>
	/// キャッシュ削除完了
	/// </summary>
	public static Dialog_CacheClearFinish ShowDialog_CacheClearFinish(Action callback)
	{
		string strDlgName = "Common/Dialog_CacheClearFinish";
		// Cache-clear finish uses a name under Common/, passes false instead of true to
		// CreateDialog, and forwards the completion callback to Open.
		Dialog_CacheClearFinish dlg = DialogManager.Instance.CreateDialog<Dialog_CacheClearFinish>(strDlgName, false);
		dlg.Open(callback);
		return dlg;
	}

	/// <summary>
	/// タイトルに戻る確認
	/// </summary>
	public static Dialog_ReturnTitle ShowDialog_ReturnTitle()
	{
		string strDlgName = "Dialog_ReturnTitle";
		Dialog_ReturnTitle dlg = DialogManager.Instance.CreateDialog<Dialog_ReturnTitle>(strDlgName,true);
		// The return-to-title, site link, rights, option, notation and official-content helpers
		// take no data and call a bare Open, each with true as the CreateDialog flag.
		dlg.Open ( );
		return dlg;
	}
		
	/// <summary>
	/// サイトリンク
	/// </summary>
	public static Dialog_SiteLink ShowDialog_SiteLink( )
	{
		string strDlgName = "Dialog_SiteLink";
		Dialog_SiteLink dlg = DialogManager.Instance.CreateDialog<Dialog_SiteLink>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}
		
	/// <summary>
	/// 権利表記
	/// </summary>
	public static Dialog_RightsExpression ShowDialog_RightsExpression( )
	{
		string strDlgName = "Dialog_RightsExpression";
		Dialog_RightsExpression dlg = DialogManager.Instance.CreateDialog<Dialog_RightsExpression>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}
		
	/// <summary>
	/// その他オプション画面
	/// </summary>
	public static Dialog_OutGameOption ShowDialog_OutGameOption( )
	{
		string strDlgName = "Dialog_OutGameOption";
		Dialog_OutGameOption dlg = DialogManager.Instance.CreateDialog<Dialog_OutGameOption>(strDlgName,true);
		dlg.Open ( );
		return dlg;
	}		
		
	/// <summary>
	/// 所持アイテム一覧
	/// </summary>
	public static Dialog_PossessionItems ShowDialog_PossessionItems( UserItemData[] itemList )
	{
		string strDlgName = "Dialog_PossessionItems";
		Dialog_PossessionItems dlg = DialogManager.Instance.CreateDialog<Dialog_PossessionItems>(strDlgName,true);
		// The possession list comes from the caller; this helper does not read it from the server
		// data pool.
		dlg.Open ( itemList );
		return dlg;
	}
		
	/// <summary>
	/// アイテム使用確認
	/// </summary>
	public static Dialog_UseItemConfirmation ShowDialog_UseItemConfirmation(UserItemData data, ItemMasterData masterData, System.Action closeCallBack, System.Action useCallBack = null, bool isUseHome = false)
	{
		string strDlgName = "Dialog_UseItemConfirmation";
		Dialog_UseItemConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_UseItemConfirmation>(strDlgName,true);
		// closeCallBack is required, while useCallBack and isUseHome default to null and false.
		// All of them are forwarded to Open in the same order.
		dlg.Open (data, masterData, closeCallBack, useCallBack,isUseHome);
		return dlg;
	}

	/// <summary>
	/// アイテム使用確認
	/// </summary>
	public static Dialog_UseItemConfirmation ShowDialog_UseItemConfirmation(int stoneCount, int consumption, System.Action closeCallBack, System.Action useCallBack = null, bool isUseHome = false)
	{
		string strDlgName = "Dialog_UseItemConfirmation";
		Dialog_UseItemConfirmation dlg = DialogManager.Instance.CreateDialog<Dialog_UseItemConfirmation>(strDlgName,true);
		// In this stone-based variant, stoneCount and consumption replace the item record and
		// master data, and the same trailing callbacks follow.
		dlg.Open (stoneCount, consumption, closeCallBack, useCallBack,isUseHome);
		return dlg;
	}
		
	/// <summary>
	/// アイテム使用結果
	/// </summary>
	public static Dialog_UseItemResult ShowDialog_UseItemResult( int count, string name, string description, int consumption, System.Action callback = null )
	{
		string strDlgName = "Dialog_UseItemResult";
		Dialog_UseItemResult dlg = DialogManager.Instance.CreateDialog<Dialog_UseItemResult>(strDlgName,true);
		// The parameter order is count, name, description, consumption, callback, and Open
		// receives them in that same order.
		dlg.Open ( count, name, description, consumption, callback );
		return dlg;
	}
		
	/// <summary>
	/// AC不足バッグ
	/// </summary>
	public static Dialog_NotArcana ShowDialog_NotArcana(System.Action useCallBack, System.Action openCallBack = null)
	{
		string strDlgName = "Dialog_NotArcana";
		Dialog_NotArcana dlg = DialogManager.Instance.CreateDialog<Dialog_NotArcana>(strDlgName,true);
		// useCallBack is required and openCallBack optional; both go to Open.
		dlg.Open ( useCallBack, openCallBack );
		return dlg;
	}
		
	/// <summary>
	/// アイテム不足バッグ
	/// </summary>
	public static Dialog_NotItem ShowDialog_NotItem(ItemMasterData masterData, System.Action closeCallBack)
	{
		string strDlgName = "Dialog_NotItem";
		Dialog_NotItem dlg = DialogManager.Instance.CreateDialog<Dialog_NotItem>(strDlgName,true);
		// The item master record and the required close callback go to Open.
		dlg.Open ( masterData, closeCallBack );
		return dlg;
	}
		
	/// <summary>
	/// AC回復アイテム
	/// </summary>
	public static Dialog_ArcanaRecoveryItems ShowDialog_ArcanaRecoveryItems( UserItemData[] dataList, System.Action useCallBack = null, System.Action openCallBack = null)
	{
		string strDlgName = "Dialog_ArcanaRecoveryItems";
		Dialog_ArcanaRecoveryItems dlg = DialogManager.Instance.CreateDialog<Dialog_ArcanaRecoveryItems>(strDlgName,true);
		// The recovery item list is supplied by the caller, with both callbacks optional.
		dlg.Open ( dataList, useCallBack, openCallBack );
		return dlg;
	}		
		
	/// <summary>
	/// 各種表記
	/// </summary>
	public static Dialog_VariousNotation ShowDialog_VariousNotation( )
	{
		string strDlgName = "Dialog_VariousNotation";
		Dialog_VariousNotation dlg = DialogManager.Instance.CreateDialog<Dialog_VariousNotation>(strDlgName,true);
		dlg.Open (  );
		return dlg;
	}
		
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public static Dialog_LoginBonus ShowDialog_LoginBonus( LoginBonusData loginBonusData )
	{
		string strDlgName = "Dialog_LoginBonus";
		Dialog_LoginBonus dlg = DialogManager.Instance.CreateDialog<Dialog_LoginBonus>(strDlgName,true);
		// The login bonus record is passed straight to Open.
		dlg.Open (  loginBonusData  );
		return dlg;
	}


	/// <summary>
	/// 公式コンテンツ
	/// </summary>
	public static Dialog_OfficialContent ShowDialog_OfficialContent()
	{
		string strDlgName = "Dialog_OfficialContent";
		Dialog_OfficialContent dlg = DialogManager.Instance.CreateDialog<Dialog_OfficialContent>(strDlgName,true);
		dlg.Open (  );
		return dlg;
	}

	/// <summary>
	/// ブラウザ遷移前確認ダイアログ表示
	/// </summary>
	/// <param name="url">ブラウザ遷移先URL</param>
	public static DialogCommon ShowDialog_BrowserConfirmation( string url )
	{
		// The method starts from the shared two-button confirm dialog with null handlers and
		// height 400, then overrides its buttons and back action below.
		var dlg = ShowCommonDialog_Confirm(
			"ブラウザ起動確認",
			"ブラウザを起動します。\nよろしいでしょうか？",
			"ＯＫ",
			null,
			"キャンセル",
			null,
			400
		);

		// Listeners already on btn2 and btn3 are removed before SetTwoButtons is called again, so
		// those buttons do not keep handlers from the first setup alongside the new ones.
		dlg.btn2.onClick.RemoveAllListeners();
		dlg.btn3.onClick.RemoveAllListeners();

		// The labels are given again with キャンセル first and ＯＫ second, the same cancel-then-confirm
		// order that ShowCommonDialog_Confirm uses.
		dlg.SetTwoButtons
		(
			"キャンセル",
			(GameObject obj) => {
				dlg.OnClose(obj);
			}
			,
				"ＯＫ",
			(GameObject obj) =>
			{
				// For a null or empty url, OK only closes the dialog. Otherwise
				// Application.OpenURL is deferred into OnCloseCompleteCallback, so the browser
				// launches after the close completes rather than while the dialog is still open.
				if( !(string.IsNullOrEmpty( url ) ) )
				{
					dlg.OnCloseCompleteCallback = () =>
					{
						Application.OpenURL( url );
					};
				}

				dlg.OnClose(obj);
			}
		);

		// The confirmation message is centered in both directions.
		dlg.SetMessageAnchor(TextAnchor.MiddleCenter);

		// Back-tap listeners installed by the confirm helper are replaced with one that only
		// closes, so back never opens the browser.
		dlg.BackEventOptionBase.onTapBack.RemoveAllListeners();
		dlg.BackEventOptionBase.onTapBack.AddListener(
			() =>
			{
				dlg.OnClose(null);
			}
		);
		return dlg;
	}


	/// <summary>
	/// ランキングダイアログ
	/// </summary>
	public static Menu_Ranking ShowDialog_Ranking( System.Action callback = null, int eventId = 0)
	{
		string strDlgName = "Dialog_Ranking";
		Menu_Ranking dlg = DialogManager.Instance.CreateDialog<Menu_Ranking>(strDlgName,true);
		// Both the callback and the event id go to Open; eventId defaults to 0.
		dlg.Open (callback, eventId);
		return dlg;
	}
		
	/// <summary>
	/// イベントランキング
	/// </summary>
	public static Dialog_EventRanking ShowDialog_EventRanking(System.Action callback = null, int eventId = 0)
	{
		string strDlgName = "Dialog_EventRanking";
		Dialog_EventRanking dlg = DialogManager.Instance.CreateDialog<Dialog_EventRanking>(strDlgName,true);
		dlg.Open (eventId);
		return dlg;
	}
		
	/// <summary>
	/// クエストをスキップする
	/// </summary>
	public static Dialog_QuestSkip ShowDialog_QuestSkip(string questname, int questdetailid, System.Action closeCallBack = null, System.Action finishedCallback = null)
	{
		string strDlgName = "Dialog_QuestSkip";
		// The quest skip, not-enough-arcana and skip-result dialogs pass false to CreateDialog.
		// The skip dialog takes separate close and finished callbacks, and both are optional.
		Dialog_QuestSkip dlg = DialogManager.Instance.CreateDialog<Dialog_QuestSkip>(strDlgName,false);
		dlg.Open ( questname, questdetailid, closeCallBack, finishedCallback );
		return dlg;
	}

	/// <summary>
	/// ACが不足していたら
	/// </summary>
	public static Dialog_NotEnoughArcana ShowDialog_NotEnoughArcana(bool isnotitem, bool isnotticket, System.Action callback = null)
	{
		string strDlgName = "Dialog_NotEnoughArcana";
		Dialog_NotEnoughArcana dlg = DialogManager.Instance.CreateDialog<Dialog_NotEnoughArcana>(strDlgName,false);
		// The two flags are passed in order, no-item first and no-ticket second, followed by the
		// optional callback.
		dlg.Open (isnotitem,isnotticket,callback);
		return dlg;
	}
		
	/// <summary>
	/// クエストのスキップをした結果
	/// </summary>
	public static Dialog_QuestSkipResult ShowDialog_QuestSkipResult(string questname, int questdetailid, int useenergy, int useticket ,System.Action callback = null)
	{
		string strDlgName = "Dialog_QuestSkipResult";
		Dialog_QuestSkipResult dlg = DialogManager.Instance.CreateDialog<Dialog_QuestSkipResult>(strDlgName,false);
		// useenergy and useticket are forwarded as given, together with the quest name and the
		// detail id.
		dlg.Open ( questname, questdetailid, useenergy, useticket, callback );
		return dlg;
	}
		
	/// <summary>
	/// 戦闘ログリプレイ後
	/// </summary>
	public static Dialog_ReplayDetail ShowDialog_ReplayDetail(UserReplayData data, bool isGuildChat)
	{
		string strDlgName = "Dialog_ReplayDetail";
		Dialog_ReplayDetail dlg = DialogManager.Instance.CreateDialog<Dialog_ReplayDetail>(strDlgName,true);
		// The replay record and the guild-chat flag go to Open.
		dlg.Open ( data, isGuildChat );
		return dlg;
	}
		
	/// <summary>
	/// 戦闘ログのシェア時にコメント入力
	/// </summary>
	public static Dialog_ShareComment ShowDialog_ShareComment(int replayId, System.Action m_shareCallBack)
	{
		string strDlgName = "Dialog_ShareComment";
		Dialog_ShareComment dlg = DialogManager.Instance.CreateDialog<Dialog_ShareComment>(strDlgName, true);
		// The replay id and the share callback go to Open.
		dlg.Open ( replayId, m_shareCallBack );
		return dlg;
	}
		
	/// <summary>
	/// 名前を変更
	/// </summary>
	public static DialogNameInput ShowDialog_NameInput(Action cb)
	{
		string strDlgName = "Dialog_NameInput";
		DialogNameInput dlg = DialogManager.Instance.CreateDialog<DialogNameInput>(strDlgName,false);
		// The name input callback has no default, so callers must supply one.
		dlg.Open (cb);
		return dlg;
	}

	/// <summary>
	/// 称号を選ぶ
	/// </summary>
	public static DialogTitleSetting ShowDialog_TitleSetting(Action<int> cb = null)
	{
		string strDlgName = "Dialog_TitleSetting";
		DialogTitleSetting dlg = DialogManager.Instance.CreateDialog<DialogTitleSetting>(strDlgName,false);
		// The title and icon setting callbacks take an int and default to null.
		dlg.Open (cb);
		return dlg;
	}

	/// <summary>
	/// アイコンを選ぶ
	/// </summary>
	public static DialogIconSetting ShowDialog_IconSetting(Action<int> cb = null)
	{
		string strDlgName = "Dialog_IconSetting";
		DialogIconSetting dlg = DialogManager.Instance.CreateDialog<DialogIconSetting>(strDlgName,false);
		dlg.Open (cb);
		return dlg;
	}

	/// <summary>
	/// isIcon and id go to Setup rather than Open.
	/// </summary>
	public static DialogIconTitleGetDiscription ShowDialog_IconTitleGetDiscription(bool isIcon, int id){
		string strDlgName = "Dialog_IconTitleGetDiscription";
		DialogIconTitleGetDiscription dlg = DialogManager.Instance.CreateDialog<DialogIconTitleGetDiscription>(strDlgName,false);
		dlg.Setup (isIcon,id);
		return dlg;
	}

	//ストアレビュー用
	/// <summary>
	/// ストアレビューのお願い
	/// </summary>
	/// <param name="configData">Config data.</param>
	public static Dialog_StoreReview ShowDialog_StoreReview(APIConfigResponseData configData) {
		string strDlgName = "Dialog_StoreReview";
		Dialog_StoreReview dlg = DialogManager.Instance.CreateDialog<Dialog_StoreReview>(strDlgName, false);
		// The API config response is passed through to Open unchanged.
		dlg.Open (configData);
		return dlg;
	}

	/// <summary>
	/// クラン対抗戦メンテナンス.
	/// </summary>
	/// <returns>The dialog competition maintenance.</returns>
	/// <param name="message">Message.</param>
	public static Dialog_CompetitionMaintenance ShowDialog_CompetitionMaintenance(string message)
	{
		string strDlgName = "Dialog_VS_Maintenance";
		// The maintenance notice is created under Dialog_VS_Maintenance with the given message.
		Dialog_CompetitionMaintenance dlg = DialogManager.Instance.CreateDialog<Dialog_CompetitionMaintenance>(strDlgName, false);
		dlg.Open (message);

		// 一番下に持っていく
		DialogManager.Instance.dialogUIRoot.fadePanel.transform.SetAsFirstSibling ();
		// In uGUI, later siblings draw over earlier ones. Moving the fade panel to first sibling
		// just above puts it behind its siblings, and index 50 places this dialog at the position
		// the trailing note refers to.
		dlg.transform.SetSiblingIndex (50); // OCMのダイアログは50以下で表示されるので...

		return dlg;
	}


	/// <summary>
	/// BAN中カードリスト表示ダイアログ
	/// </summary>
	public static Dialog_BanCardList ShowDialog_BanCardList( UserCardData[] banCardList )
	{
		string strDlgName = "Dialog_BanCardList";
		Dialog_BanCardList dlg = DialogManager.Instance.CreateDialog<Dialog_BanCardList>(strDlgName,true);
		// The banned card array goes to Open.
		dlg.Open (banCardList);
		return dlg;
	}


	/// <summary>
	/// TreasureBox 説明ダイアログ
	/// </summary>
	public static Dialog_TreasureBoxDetail ShowDialog_TreasureBoxDetail( int treasureBoxId )
	{
		string strDlgName = "Dialog_TreasureBoxDetail";
		Dialog_TreasureBoxDetail dlg = DialogManager.Instance.CreateDialog<Dialog_TreasureBoxDetail>(strDlgName, false);
		// Setup receives the treasure box id, and the CreateDialog flag here is false.
		dlg.Setup(treasureBoxId);
		return dlg;
	}

	/// <summary>
	/// アプリケーション終了フラグ
	/// </summary>
	public static Dialog_ApplicationQuit ShowDialog_ApplicationQuit()
	{
		string strDlgName = "Dialog_ApplicationQuit";
		Dialog_ApplicationQuit dlg = DialogManager.Instance.CreateDialog<Dialog_ApplicationQuit>(strDlgName, false);
		// Setup takes no arguments.
		dlg.Setup();
		return dlg;
	}

	/// <summary>
	/// Setup receives the icons, the mission title and the get type. The completion callback is
	/// assigned afterwards; it may be null and replaces any value set earlier.
	/// </summary>
	public static Dialog_FirstGetTitleIcon ShowDialog_FirstGetTitleIcon( Dialog_FirstGetTitleIcon.TitleIconData[] datas, string missionTitle, Dialog_FirstGetTitleIcon.eGetType type, Action callback = null ){
		string strDlgName = "Dialog_FirstGetTitleIcon";
		Dialog_FirstGetTitleIcon dlg = DialogManager.Instance.CreateDialog<Dialog_FirstGetTitleIcon>(strDlgName, false);
		dlg.Setup (datas, missionTitle, type );
		dlg.OnCompleteCloseCallback = callback;
		return dlg;
	}
		
	//クエスト説明ダイアログ
	public static Dialog_QuestDetail ShowDialog_QuestDetail(string type, int id){

		string strDlgName = "Dialog_QuestDetail";
		Dialog_QuestDetail dlg = DialogManager.Instance.CreateDialog<Dialog_QuestDetail>(strDlgName, false);

		// type is compared with ==, an exact and case-sensitive match against story, sub and
		// event. Any other value leaves the dialog created without a Setup call before it is
		// returned.
		if(type == "story"){
			//ストーリー
			dlg.Setup_StoryQuest(id);
		}else if(type == "sub"){
			//サブクエスト
			dlg.Setup_SubQuest(id);
		}else if(type == "event"){
			//イベントクエスト
			dlg.Setup_EventQuest(id);
		}
		return dlg;
	}
		
	/// <summary>
	/// The campaign ids and the card campaign data go together to Setup.
	/// </summary>
	public static Dialog_CampaignHelp ShowDialog_CampaignHelp(int[] campaignIds ,CampaignData.CardCampaignData[] cardCampaignDatas)
	{
		string strDlgName = "Dialog_CampaignHelp";
		Dialog_CampaignHelp dlg = DialogManager.Instance.CreateDialog<Dialog_CampaignHelp>(strDlgName, false);
		dlg.Setup ( campaignIds,  cardCampaignDatas);
		return dlg;
	}		
		
	//イベントミッションのダイアログ
	public static Dialog_EventMission ShowDialog_EventMission(string missionBannerImagePath){
		string strDlgName = "Dialog_EventMission";
		Dialog_EventMission dlg = DialogManager.Instance.CreateDialog<Dialog_EventMission>(strDlgName, false);
		// The banner image path is the only input given to Setup.
		dlg.Setup (missionBannerImagePath);
		return dlg;
	}
		
	//イベントミッション達成報酬
	public static Dialog_EventReward ShowDialog_EventReward(TrophyMasterData[] missionDatas){
		string strDlgName = "Dialog_EventReward";
		Dialog_EventReward dlg = DialogManager.Instance.CreateDialog<Dialog_EventReward>(strDlgName, false);
		// The mission trophy records are passed to Setup.
		dlg.Setup (missionDatas);
		return dlg;
	}

	/// <summary>
	/// アイテム交換時の確認ダイアログ.
	/// </summary>
	/// <returns>The dialog item trade confirm.</returns>
	/// <param name="type">Type.</param>
	/// <param name="masterId">Master identifier.</param>
	/// <param name="quantity">Quantity.</param>
	/// <param name="needPont">Need pont.</param>
	/// <param name="pointName">Point name.</param>
	/// <param name="tradeNum">Trade number.</param>
	/// <param name="okClickedAction">交換OKクリック時のハンドラ.</param>
	public static Dialog_ItemTradeConfirm ShowDialog_ItemTradeConfirm(
		RewardMasterData.eRewardType type,
		int    masterId,
		int    quantity,
		int    needPont,
		string pointName,
		int tradeNum,
		System.Action<int,RewardMasterData.eRewardType, string > okClickedAction)
	{
		// The name Dialog_ItemTradeConfirmation differs from the type Dialog_ItemTradeConfirm. The
		// OK callback takes an int, the reward type and a string, and Open decides which values
		// fill them.
		string strDlgName = "Dialog_ItemTradeConfirmation";
		Dialog_ItemTradeConfirm dlg = DialogManager.Instance.CreateDialog<Dialog_ItemTradeConfirm>(strDlgName, false);
		dlg.Open(type, masterId, quantity, needPont, pointName, tradeNum, okClickedAction);
		return dlg;
	}


	/// <summary>
	/// アイテム交換の説明ダイアログ.
	/// </summary>
	/// <returns>The dialog item trade help.</returns>
	public static Dialog_ItemTradeHelp ShowDialog_ItemTradeHelp()
	{
		// The name Dialog_ExchangeShopHelp is paired with the Dialog_ItemTradeHelp component.
		string strDlgName = "Dialog_ExchangeShopHelp";
		Dialog_ItemTradeHelp dlg = DialogManager.Instance.CreateDialog<Dialog_ItemTradeHelp>(strDlgName, false);
		dlg.Open();
		return dlg;
	}

	#endregion

	#region common dialog

	/// <summary>
	/// ボタンが１つのみのシンプルなダイアログ
	/// OKのみの確認ダイアログに使用
	/// </summary>
	public static DialogCommon ShowCommonDialog_Simple(string pTitle, string pMessage, string btnCloseText, System.Action onCloseDialog = null, float dialogHeight = 400f)
	{
		// The simple and confirm helpers share the Dialog_Common_Scramble name, and dialogHeight
		// defaults to 400.
		string strDlgName = "Dialog_Common_Scramble";
		DialogCommon dlg = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);
		dlg.SetTitle ( pTitle);
		dlg.SetMessage( pMessage );
		dlg.SetHeight(dialogHeight);
		dlg.SetOneButton (	btnCloseText,
			(GameObject btn)
			=>
			{
				// The lookup asks for a BoxCollider specifically. If the button has none, nothing
				// is disabled and the close still runs. When one is found, it is disabled before
				// closing so the same button stops taking hits.
				UnityEngine.Collider btnCollider = btn.GetComponent<BoxCollider>();
				if(btnCollider != null)
				{
					btnCollider.enabled = false;
				}
				dlg.OnClose(btn);

				// On the button path, onCloseDialog runs after OnClose.
				if (onCloseDialog != null)
				{
					onCloseDialog();
				}
			});

		// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
		dlg.BackEventOptionBase.onTapBack.RemoveAllListeners();
		dlg.BackEventOptionBase.onTapBack.AddListener(
			() =>
			{
				// On back, the callback runs first and OnClose second, the reverse of the button
				// path, so onCloseDialog runs while the dialog is still open when back is used.
				if( onCloseDialog != null )
				{
					onCloseDialog();
				}

				dlg.OnClose(null);
			}
		);
		return dlg;
	}

	/// <summary>
	/// ボタンが２つのダイアログ
	/// 確認から決定する時に使用
	/// </summary>
	public static DialogCommon ShowCommonDialog_Confirm(string pTitle, string pMessage, string btnConfirmText, System.Action<GameObject> onConfirm, string btnCancelText = null, System.Action<GameObject> onCancel = null, float dialogHeight = 400f)
	{
		string strDlgName = "Dialog_Common_Scramble";
		DialogCommon dlg = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);
		dlg.SetTitle ( pTitle );
		dlg.SetMessage( pMessage);
		dlg.SetHeight(dialogHeight);
		// SetTwoButtons receives the cancel pair first and the confirm pair second. btnCancelText
		// defaults to null, and that null is passed as the label unchanged.
		dlg.SetTwoButtons (
			btnCancelText,
			(GameObject btn)
			=>
			{
				// Each handler closes the dialog first and then calls the caller's action with the
				// tapped button object.
				dlg.OnClose(btn);
				if (onCancel != null)
				{
					onCancel(btn);
				}
			} ,
			btnConfirmText,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (onConfirm != null)
				{
					onConfirm(btn);
				}
			}
		);

		// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
		dlg.BackEventOptionBase.onTapBack.RemoveAllListeners();
		dlg.BackEventOptionBase.onTapBack.AddListener(
			() =>
			{
				// Back behaves as cancel: the dialog closes and onCancel is invoked with null
				// instead of a button, so onCancel has to accept a null argument.
				dlg.OnClose(null);

				if( onCancel != null )
				{
					onCancel.Invoke( null );
				}
			}
		);
		return dlg;
	}

	/// <summary>
	/// ボタンが３つ（注釈あり決定×１、決定×１、閉じる×１）
	/// </summary>
	public static DialogCommon ShowCommonDialog_2Line_3Buttons(string pTitle, string pMessage, string btnConfirmText, System.Action<GameObject> onConfirm, string btnCancelText = null, System.Action<GameObject> onCancel = null, string btnCloseText = null, System.Action<GameObject> onClose = null, float dialogHeight = 400f)
	{
		// This helper uses DialogCommon2Lines3Buttons and centers the message before setting the
		// height.
		string strDlgName = "DialogCommon2Lines3Buttons";
		DialogCommon dlg = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);
		dlg.SetTitle ( pTitle );
		dlg.SetMessage( pMessage);
		dlg.SetMessageAnchor(TextAnchor.MiddleCenter);
		dlg.SetHeight(dialogHeight);
		// SetThreeButtons receives the handlers in the order cancel, close, confirm. Each handler
		// closes first and then invokes its own callback with the button.
		dlg.SetThreeButtons (
			btnCancelText,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (onCancel != null)
				{
					onCancel(btn);
				}
			} ,
			btnCloseText,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (onClose != null)
				{
					onClose(btn);
				}
			} ,
			btnConfirmText,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (onConfirm != null)
				{
					onConfirm(btn);
				}
			} 
		);
		// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
		dlg.BackEventOptionBase.onTapBack.RemoveAllListeners();
		dlg.BackEventOptionBase.onTapBack.AddListener(
			() =>
			{
				// Back maps to onCancel with null, not to onClose, so the close button's callback
				// never runs on back.
				dlg.OnClose(null);

				if( onCancel != null )
				{
					onCancel.Invoke( null );
				}
			}
		);
		return dlg;
	}
	/// <summary>
	/// デッキから戻る時とかタイトルを押した時とか
	/// </summary>
	/// <param name="_title">Title.</param>
	/// <param name="_message">Message.</param>
	/// <param name="_buttonMessage">Button message.</param>
	/// <param name="_buttonNegativeMessage">Button negative message.</param>
	/// <param name="onDecide">On decide.</param>
	public static DialogCommon ShowCautionDialog (string _title, string _message, string _buttonMessage, string _buttonNegativeMessage = "戻る", System.Action onDecide = null)
	{
		// This helper uses the plain DialogCommon name. Its first button runs onDecide before
		// OnClose, the opposite order from ShowCommonDialog_Confirm.
		string strDlgName = "DialogCommon";
		DialogCommon dialog = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);
		dialog.SetTitle(_title);
		dialog.SetMessage(_message);
		dialog.SetThreeButtons(_buttonMessage, (GameObject btn) => {
			if(onDecide != null){onDecide.Invoke();}
			dialog.OnClose(btn);

		}, _buttonNegativeMessage, (GameObject btn) => {
			// The negative button only closes. The third slot gets an empty label and a null
			// handler.
			dialog.OnClose(btn);

		}, string.Empty, null);

		// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
		dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
		dialog.BackEventOptionBase.onTapBack.AddListener(
			() =>
			{
				// Back runs onDecide and then closes, the same two steps as the decide button.
				if(onDecide != null){onDecide.Invoke();}
				dialog.OnClose(null);
			}
		);
		return dialog;
	}


	/// <summary>
	/// 2行メッセージのダイアログ
	/// </summary>
	public static DialogCommon ShowTwoLineDialog(string _message, string _buttonMessage, string _buttonNegativeMessage = "戻る", System.Action onDecide = null, System.Action onCancel = null)
	{
		string strDlgName = "DialogCommonTwoLine";
		DialogCommon dialog = DialogManager.Instance.CreateDialog<DialogCommon>(strDlgName, false);
		dialog.SetMessage(_message);
		// A null or empty negative label switches to a one-button layout. Any other value,
		// including the default 戻る, gives the three-button layout with its third slot empty.
		if (string.IsNullOrEmpty(_buttonNegativeMessage))
		{
			dialog.SetOneButton(_buttonMessage, (GameObject btn) =>
				{
					if(onDecide != null){onDecide.Invoke();}
					dialog.OnClose(btn);

				});
			// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
			dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
			dialog.BackEventOptionBase.onTapBack.AddListener(
				() =>
				{
					// In the one-button layout, back still runs onCancel even though no cancel
					// button is shown.
					if(onCancel != null){onCancel.Invoke();}
					dialog.OnClose(null);
				}
			);
		}
		else
		{
			// Decide and cancel each run their callback before closing, and back below matches
			// cancel.
			dialog.SetThreeButtons(_buttonMessage, (GameObject btn) => {
				if(onDecide != null){onDecide.Invoke();}
				dialog.OnClose(btn);

			}, _buttonNegativeMessage, (GameObject btn) => {
				if(onCancel != null){onCancel.Invoke();}
				dialog.OnClose(btn);

			}, string.Empty, null);
			// 戻るイベント（２つ以上ボタンを配置する場合はOverrideしてください）
			dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
			dialog.BackEventOptionBase.onTapBack.AddListener(
				() =>
				{
					if(onCancel != null){onCancel.Invoke();}
					dialog.OnClose(null);
				}
			);
		}


		return dialog;
	}


	/// <summary>
	/// This error dialog comes from Menu_ErrorDialog.CreateInstance instead of CreateDialog. Its
	/// setup runs as a coroutine started on the dialog itself, so this method returns before setup
	/// finishes, and the coroutine stops if that object is deactivated or destroyed.
	/// </summary>
	public static Menu_ErrorDialog Setup_NormalError(string errorCode, string message, System.Action onComplete = null, System.Action onCloseComplete = null)
	{
		Menu_ErrorDialog errorDialog = Menu_ErrorDialog.CreateInstance;
		errorDialog.StartCoroutine(errorDialog.Setup_NormalError(errorCode, message, onComplete, onCloseComplete));
		return errorDialog;
	}

	/// <summary>
	/// エラーダイアログを開く.
	/// </summary>
	/// <returns>The dialog menuerror dialog.</returns>
	public static Menu_ErrorDialog ShowDialog_Menu_ErrorDialog()
	{
		string strDlgName = "Common/Menu_ErrorDialog";
		Menu_ErrorDialog dlg = DialogManager.Instance.CreateDialog<Menu_ErrorDialog>(strDlgName, false);

		// The dialog is created from the Common/ path and returned without further calls; the
		// common dialog helper below does the same.
		return dlg;
	}

	/// <summary>
	/// 汎用ダイアログを開く
	/// </summary>
	/// <returns>The dialog menu common dialog.</returns>
	public static Menu_CommonDialog ShowDialog_Menu_CommonDialog()
	{
		string strDlgName = "Common/Menu_CommonDialog";
		Menu_CommonDialog dlg = DialogManager.Instance.CreateDialog<Menu_CommonDialog>(strDlgName, false);

		return dlg;
	}


	/// <summary>
	/// ギルド対抗戦の対戦フリーコメントの登録ダイアログを開く.
	/// </summary>
	/// <returns>The dialog guilduser.</returns>
	/// <param name="pOnSubmitComment">On submit comment.</param>
	public static DialogSimpleInput ShowDialog_Guild_MimicBattleRecruit( System.Action<string> pOnSubmitComment )
	{
		string strDlgName = "Dialog_Guild_MimicBattleRecruit";
		DialogSimpleInput dlg = DialogManager.Instance.CreateDialog<DialogSimpleInput>(strDlgName, false);
		// DialogSimpleInput is created under the recruit name, and the submitted comment string is
		// delivered to pOnSubmitComment.
		dlg.InitDataAndView( pOnSubmitComment );
		return dlg;
	}

	/// <summary>
	/// 皇石を使用するダイアログを表示
	/// </summary>
	public static Dialog_UseItem ShowDialog_UseVermillionStone(int pNumberNow, int pUseCount, System.Action<GameObject> pOnSubmit, System.Action<GameObject> pOnCancel )
	{
		string strDlgName = "Dialog_UseVermillionStone";
		Dialog_UseItem dlg = DialogManager.Instance.CreateDialog<Dialog_UseItem>(strDlgName, false);
		// For example, pUseCount 3 gives a message with 3 wrapped in a #00ff00 color tag, which
		// Unity rich text renders in green. pNumberNow goes to the dialog but not into the
		// message.
		string message = string.Format("皇石 <color=#00ff00>{0}</color> 個を消費して、ギルドを作成しますか？", pUseCount );
		dlg.InitDataAndView(pNumberNow, pUseCount, pOnSubmit, pOnCancel, string.Empty, message );
		// Both callbacks were already passed to InitDataAndView. SetTwoButtons then wires
		// empty-label handlers that close first and run the same callbacks, cancel on the first
		// button and submit on the second.
		dlg.SetTwoButtons (
			string.Empty,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (pOnCancel != null)
				{
					pOnCancel(btn);
				}
			} ,
			string.Empty,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (pOnSubmit != null)
				{
					pOnSubmit(btn);
				}
			}
		);
		return dlg;
	}

	/// <summary>
	/// 変更前、変更後の差分を表示して、Acceptしてもらうダイアログ
	/// </summary>
	public static Dialog_ChangeTextItem ShowDialog_ChangeGuildRoleConfirm( string pTitle, string pMessage,  string pRoleBefore, string pRoleAfter, System.Action<GameObject> pOnSubmit, System.Action<GameObject> pOnCancel )
	{
		string strDlgName = "Dialog_GuildRoleChange";
		Dialog_ChangeTextItem dlg = DialogManager.Instance.CreateDialog<Dialog_ChangeTextItem>(strDlgName, false);
		// This follows the same pattern as the stone dialog: the roles before and after, plus
		// title and message, go to InitDataAndView, and then the buttons are rewired cancel first
		// and submit second.
		dlg.InitDataAndView(pRoleBefore, pRoleAfter, pOnSubmit, pOnCancel, pTitle, pMessage );
		dlg.SetTwoButtons (
			string.Empty,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (pOnCancel != null)
				{
					pOnCancel(btn);
				}
			} ,
			string.Empty,
			(GameObject btn)
			=>
			{
				dlg.OnClose(btn);
				if (pOnSubmit != null)
				{
					pOnSubmit(btn);
				}
			}
		);
		return dlg;
	}


	/// <summary>
	/// 溢れた魂のエーテル変換ダイアログ
	/// </summary>
	/// <returns>The dialog soul limit ether change.</returns>
	public static Dialog_SoulLimit ShowDialog_SoulLimitEtherChange(SoulOverflowData overflowData, System.Action closeCallback = null)
	{
		string strDlgName = "Dialog_SoulLimit";
		Dialog_SoulLimit dlg = DialogManager.Instance.CreateDialog<Dialog_SoulLimit>(strDlgName, true);

		// GetOverflowSoulsNum must return at least four entries, because indices 0 to 3 go to
		// Setup in order with total_exchanged_ether. For example, an array of 5, 0, 2, 1 passes
		// those four counts, while a shorter array throws IndexOutOfRangeException.
		int[] overflowSoulsNum = overflowData.GetOverflowSoulsNum();
		dlg.Setup(overflowSoulsNum[0],overflowSoulsNum[1],overflowSoulsNum[2],overflowSoulsNum[3], overflowData.total_exchanged_ether);
		// closeCallback is assigned even when it is null, replacing any callback the dialog
		// already had.
		dlg.OnCloseCompleteCallback = closeCallback;

		return dlg;
	}

	#endregion
}
