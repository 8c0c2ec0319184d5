/*
 * ScriptableObject asset holding display settings for material exchange: an icon and text color
 * per material category, an icon per rarity, a gold sprite and four state colors. GetData and
 * GetRarityData scan their list and return the first entry whose key matches, or null when none
 * does. Later duplicates are never reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Scramble.Game.Master;
namespace Scramble.Game.Servant
{
  public class ExchangeUGUISettings : ScriptableObject
  {
    [Serializable]
    public class MaterialSpriteData
    {
      public UserMaterialData.eCategory category;
      public Sprite icon;
      public Color textColor;
    }

    [Serializable]
    public class RaritySpriteData
    {
      public CardMasterData.eRarity rarity;
      public Sprite icon;
    }


    [SerializeField]
    public List<MaterialSpriteData> datas;

    [SerializeField]
    public List<RaritySpriteData> rarityDatas;

    public Sprite goldSprite;

    [SerializeField]
    public Color enoughColor;

    [SerializeField]
    public Color noEnoughColor;

    [SerializeField]
    public Color plusColor;

    [SerializeField]
    public Color minusColor;

    public MaterialSpriteData GetData(UserMaterialData.eCategory type)
    {
      return datas.FirstOrDefault(item => item.category == type);
    }

    public RaritySpriteData GetRarityData(CardMasterData.eRarity type)
    {
      return rarityDatas.FirstOrDefault(item => item.rarity == type);
    }
  }
}
