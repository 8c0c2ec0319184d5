/*
 * Gathers the material records that one card's exchange needs, reading them from the server data
 * pool. The constructor stores the card and a snapshot of all user materials, while the lookup
 * methods query the pool again on each call. When the user holds no matching material, the lookups
 * return a new record with card id and material type filled in.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using System.Linq;

namespace Scramble.Game.Servant.Model
{
  public class ExchangeMaterialModel
  {
    public UserCardData userCardData { get; private set; }
    /// <summary>
    /// Set by callers; nothing in this class reads these two properties.
    /// </summary>
    public UserMaterialData fromMaterial { get; set; }
    public UserMaterialData toMaterial { get; set; }
    public UserMaterialData[] userMaterialDatas { get; private set; }

    public ExchangeMaterialModel(UserCardData _userCardData)
    {
      userCardData = _userCardData;
      userMaterialDatas = ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
    }

    public string GetExchangeAPIKey(UserMaterialData material)
    {
      string materialType = UserMaterialData.GetMaterialType(material.type);
      var cardMasters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData).GetDataAll<CardMasterData>();
      CardMasterData data = cardMasters.FirstOrDefault(item => item.id == material.card_id);
      // Prefixes "multi_" when the material's card is of type EXPERIENCE and "card_" otherwise.
      // The card_id must match a card master, or data is null and this line throws
      // NullReferenceException.
      materialType = data.card_type_enum == CardMasterData.eCardType.EXPERIENCE ? "multi_" + materialType : "card_" + materialType;
      return materialType;
    }


    public UserMaterialData GetUserMaterialData(UserMaterialData.eType type)
    {
      var datas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
      // Matches both the material type and this model's card, so one card's material never stands
      // in for another's.
      UserMaterialData data = datas.FirstOrDefault(item => item.type == type && item.card_id == userCardData.card_id);

      if (data == null)
      {
        data = new UserMaterialData();
        data.card_id = userCardData.card_id;
        data.material_type = UserMaterialData.GetMaterialType(type);
      }

      return data;
    }

    public static UserMaterialData GetUserMultiMaterialData(UserMaterialData[] datas, CardMasterData.eRarity rarity, UserMaterialData.eType type)
    {
      // Multi materials are shared per rarity instead of belonging to one card, hence the rarity
      // filter.
      UserMaterialData data = datas.FirstOrDefault(item => item.rarity == rarity && item.type == type && item.isMultiMaterial);

      if (data == null)
      {
        data = new UserMaterialData();
        // Placeholder id computed as multiId * 10 + rarity value; for example, multiId 7 with
        // rarity value 3 gives 73.
        data.card_id = UserMaterialData.multiId * 10 + (int)rarity;
        data.material_type = UserMaterialData.GetMaterialType(type);
      }

      return data;
    }

    public UserMaterialData[] GetExchangeMaterialDatas(UserMaterialData.eType type)
    {
      var datas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
      UserMaterialData[] materials = null;

      // Powerup offers two sources, this card's limit-over material and the multi powerup material
      // of its rarity. Limit-over offers only the multi limit-over material, and any other type
      // returns null.
      switch (type)
      {
        case UserMaterialData.eType.PowerupMaterial:
          materials = new UserMaterialData[2];
          materials[0] = GetUserMaterialData(UserMaterialData.eType.LimitOverMaterial);
          materials[1] = GetUserMultiMaterialData(datas, userCardData.rarity, UserMaterialData.eType.PowerupMaterial);
          break;
        case UserMaterialData.eType.LimitOverMaterial:
          materials = new UserMaterialData[1];
          materials[0] = GetUserMultiMaterialData(datas, userCardData.rarity, UserMaterialData.eType.LimitOverMaterial);
          break;
      }

      return materials;
    }
  }
}
