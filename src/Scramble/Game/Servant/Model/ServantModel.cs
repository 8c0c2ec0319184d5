/*
 * Holds the servant screen data: active deck cards, owned cards outside that deck, visible unowned
 * card masters and a per-card sort key for four sort types. Update recomputes all of this from a
 * deck list and the server data pool. The constructor creates the four sort lists and then calls
 * Update; each later Update clears and refills the same list instances. GetSortData reads one
 * card's key for one sort type.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using System.Linq;
using Scramble.Lib.Api;
using Scramble.Game.Servant.UI;

namespace Scramble.Game.Servant.Model
{
  public class ServantModel
  {
    /// <summary>
    /// Pairs a user card id with a float sort key; the int constructor widens its value to float.
    /// </summary>
    public struct SortData
    {
      public int userCardDataId;
      public float rate;
      public SortData(int _id, int _rate)
      {
        userCardDataId = _id;
        rate = _rate;
      }
      public SortData(int _id, float _rate)
      {
        userCardDataId = _id;
        rate = _rate;
      }
    }

    private UserMyDeckList m_deckList;

		public UserMyDeckList deckList { get { return m_deckList; } }
    public Scramble.Game.Master.UserCardData[] activeDeckCards { get; private set; }
    public Scramble.Game.Master.UserCardData[] possesionCards { get; private set; }
    public CardMasterData[] notPossessionCards { get; private set; }
    public Dictionary<SortButton.eSortType, List<SortData>> sortDataDictionary { get; private set; }

    public int activeDeckId
    {
      get
      {
        return m_deckList.GetActiveDeckId();
      }
    }

    public ServantModel(UserMyDeckList deckList)
    {
      sortDataDictionary = new Dictionary<SortButton.eSortType, List<SortData>>();
      sortDataDictionary[SortButton.eSortType.Level] = new List<SortData>();
      sortDataDictionary[SortButton.eSortType.Rarity] = new List<SortData>();
      sortDataDictionary[SortButton.eSortType.ManaCost] = new List<SortData>();
      sortDataDictionary[SortButton.eSortType.Enhanceable] = new List<SortData>();
      Update(deckList);
    }

    public void Update(UserMyDeckList _deckList)
    {
      m_deckList = _deckList;
      // activeDeckId reads m_deckList, so the assignment above must come first.
      activeDeckCards = _deckList.GetDeck(activeDeckId).GetCardList();
      UserCardData[] userCardDatas = _deckList.GetUserCardAll();
      // Contains uses the default equality of UserCardData to exclude deck cards.
      possesionCards = userCardDatas.Where(item => !activeDeckCards.Contains(item)).ToArray();
      int[] userCardMasterIds = userCardDatas.Select(item => item.card_id).ToArray();
      var cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
      // A master counts as unowned when no owned card has its id, and only masters accepted by
      // IsVisibleCard are kept.
      notPossessionCards = cardMasterList.GetDataAll<CardMasterData>().Where(item => !userCardMasterIds.Contains(item.id)).Where(item => IsVisibleCard(item)).ToArray();

      var useMaterialDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
      var intensiveTableList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;
      var unitCardParameterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitCardParameterData) as UnitCardParameterList;

      sortDataDictionary[SortButton.eSortType.Level].Clear();
      sortDataDictionary[SortButton.eSortType.Rarity].Clear();
      sortDataDictionary[SortButton.eSortType.ManaCost].Clear();
      sortDataDictionary[SortButton.eSortType.Enhanceable].Clear();

      foreach (UserCardData card in userCardDatas)
      {
        // 今の状態でCard必要な素材数
        UserMaterialData userMaterialData = useMaterialDatas.FirstOrDefault(item => item.card_id == card.card_id && item.type == UserMaterialData.eType.PowerupMaterial);
        var nextTable = intensiveTableList.GetNextLevelTable(card);
        // Without a next-level table the requirement is 0, which gives an enhanceable key of 0.
        int required = nextTable == null ? 0 : nextTable.need_medal;
        int haveCount = userMaterialData == null ? 0 : userMaterialData.quantity;

        var unitMaster = card.GetCardMaster().GetUnitMaster();

        int hp = card.hp;
        int attack = (card.attack != 0) ? card.attack : card.destructive;

        sortDataDictionary[SortButton.eSortType.Level].Add(new SortData(card.id, card.level));
        sortDataDictionary[SortButton.eSortType.Rarity].Add(new SortData(card.id, (int)card.rarity));
        sortDataDictionary[SortButton.eSortType.ManaCost].Add(new SortData(card.id, card.GetCardMaster().cost));
        // The key is the ratio of owned medals to required medals. For example, 30 held against 20
        // required gives 1.5, so a value of 1 or more means there is enough material.
        sortDataDictionary[SortButton.eSortType.Enhanceable].Add(new SortData(card.id, required == 0 ? 0f : (float)haveCount / (float)required));
      }
    }

    private bool IsVisibleCard(CardMasterData card)
    {
      // Only SERVANT, MAGIC and ARTIFACT masters without is_unowned_hide are shown; every other
      // type is never listed.
      switch (card.card_type_enum)
      {
        case CardMasterData.eCardType.SERVANT:
        case CardMasterData.eCardType.MAGIC:
        case CardMasterData.eCardType.ARTIFACT:
          return !card.is_unowned_hide;
      }
      return false;
    }

    public float GetSortData(SortButton.eSortType type, UserCardData card)
    {
      // An unknown card yields the default struct, so the key is 0. A type outside the four keys
      // throws KeyNotFoundException.
      return sortDataDictionary[type].FirstOrDefault(item => item.userCardDataId == card.id).rate;
    }
  }
}
