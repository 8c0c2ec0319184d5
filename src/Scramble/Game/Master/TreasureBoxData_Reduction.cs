/*
 * Adds derived views and lookups to treasure box reward records: the typed reward kind, display
 * text, matching for each option, and a static merge that folds same-kind rewards into one entry.
 * Matching for the card options reads the card master through the shared ServerDataPool, and the
 * static getters each read every record from one pool list. GetSummaryData changes the records
 * passed in, because merged amounts are added onto the earlier array elements, not onto copies.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
public partial class TreasureBoxData : AbstractData
{
	#region public

	/// <summary>
	/// eRewardTypeを取得する
	/// </summary>
	/// <value>eRewardType</value>
	public RewardMasterData.eRewardType type_enum { get { return (RewardMasterData.eRewardType)type; } }

	public string description_multiline {
		get {
			// Converts once and caches the result; a null description returns empty without
			// caching, and changes to description after the first conversion are not picked up.
			if (m_description_multiline == null)
			{
				if (description == null)
				{
					return string.Empty;
				}
				// Turns each two-character backslash-n sequence into a real line break, so the
				// text a\nb (a backslash followed by n) becomes a and b on separate lines.
				m_description_multiline = description.Replace("\\n", "\n");
			}
			return m_description_multiline;
		}
	}

	public string typeName { get { return RewardMasterData.TypeName(type_enum); } }

	public string name { get { return RewardMasterData.Name(type_enum, master_id, parameter1); } }

	/// <summary>
	/// PrimaryKeyを取得する
	/// </summary>
	/// <value>PrimaryKey</value>
	public override string PrimaryKey { get { return Index.ToString(); } }

	/// <summary>
	/// 検索対象データと引数が一致するかを判定する
	/// </summary>
	/// <param name="searchObject">判定対象</param>
	/// <param name="obj">引数</param>
	/// <returns>true:一致　false:不一致</returns>
	public override bool IsMatch(string searchObject, object obj)
	{
		switch (searchObject)
		{
		case "id":
			// The id option unboxes obj as an int, so callers must pass an int and not its string
			// form.
			return ((int)obj == id)? true : false;
		case "materialCard":
			return IsMaterialCard();
		case "unitCard":
			return IsUnitCard();
		case "equipment":
			return type_enum == RewardMasterData.eRewardType.Equip;
		case "item":
			return type_enum == RewardMasterData.eRewardType.Item;
		case "vermillionStone":
			return type_enum == RewardMasterData.eRewardType.RedStone;
		case "gold":
			return type_enum == RewardMasterData.eRewardType.Gold;
		case "battlePoint":
			return type_enum == RewardMasterData.eRewardType.ETHER;
		case "eventPoint":
			return type_enum == RewardMasterData.eRewardType.EP;
		default:
			break;
		}

		return false;
	}
	#endregion // public

	private bool IsMaterialCard()
	{
		if (type_enum != RewardMasterData.eRewardType.Card)
		{
			return false;
		}

		ServerDataPool pool = ServerDataPool.Instance;
		CardMasterData card = pool.GetList(ServerDataPool.eDataType.CardMasterData).Search(master_id.ToString()) as CardMasterData;

		// Only experience and evolution cards count as material; the card master entry is found by
		// the string form of master_id.
		if (card.card_type_enum == CardMasterData.eCardType.EXPERIENCE || card.card_type_enum == CardMasterData.eCardType.EVOLUTION)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private bool IsUnitCard()
	{
		if (type_enum != RewardMasterData.eRewardType.Card)
		{
			return false;
		}

		ServerDataPool pool = ServerDataPool.Instance;
		CardMasterData card = pool.GetList(ServerDataPool.eDataType.CardMasterData).Search(master_id.ToString()) as CardMasterData;

		// Servant, magic and artifact cards count as unit cards; any other card type, or a
		// non-card reward, is false.
		if (card.card_type_enum == CardMasterData.eCardType.SERVANT
		    || card.card_type_enum == CardMasterData.eCardType.MAGIC
		    || card.card_type_enum == CardMasterData.eCardType.ARTIFACT)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static TreasureBoxData[] GetSummaryData(TreasureBoxData[] datas)
	{
		List<TreasureBoxData> list = new List<TreasureBoxData>();
		for(int i = 0; i < datas.Length; ++i)
		{
			list.Add(datas[i]);
			// Compares the new entry with each earlier one and stops once the new entry has been
			// merged away, which is seen when it is no longer last in the list.
			for(int j = 0; j < list.Count-1 && list[list.Count-1] == datas[i]; ++j)
			{
				if (datas[i].type == list[j].type)
				{
					// Only the incoming entry's flag is checked, so a boosted entry stays
					// separate, while an earlier boosted entry can still absorb later ones.
					if (datas[i].is_reward_up)
					{
						// 報酬が強化されたものは加算しない
						continue;
					}

					// Each type has its own rule for sameness. For example, [Gold 100, Card 5 x1,
					// Gold 50, Card 5 x1] becomes [Gold 150, Card 5 x2]: Gold falls to the default
					// branch, which merges any entry of the same type, and the cards also add up
					// soul and gold.
					switch (datas[i].type_enum)
					{
					case RewardMasterData.eRewardType.Card:
						if (datas[i].master_id == list[j].master_id)
						{
							list[j].quantity += datas[i].quantity;
							list[j].card_overlap_result.soul += datas[i].card_overlap_result.soul;
							list[j].card_overlap_result.gold += datas[i].card_overlap_result.gold;
							list.Remove(datas[i]);
						}
						break;
					case RewardMasterData.eRewardType.Item:
					case RewardMasterData.eRewardType.Title:
					case RewardMasterData.eRewardType.Icon:
					case RewardMasterData.eRewardType.Material:
					case RewardMasterData.eRewardType.AbilityPowerUpMaterial:
					case RewardMasterData.eRewardType.LordPowerUpMaterial:
						if (datas[i].master_id == list[j].master_id)
						{
							list[j].quantity += datas[i].quantity;
							list.Remove(datas[i]);
						}
						break;
					// Random souls are grouped by parameter2 and not by master_id.
					case RewardMasterData.eRewardType.RandomSoul:
						if (datas[i].parameter2 == list[j].parameter2)
						{
							list[j].quantity += datas[i].quantity;
							list.Remove(datas[i]);
						}
						break;
					// Treasure box rewards are never merged, so each one stays a separate entry.
					case RewardMasterData.eRewardType.TreasureBox:
						break;
					default:
						list[j].quantity += datas[i].quantity;
						list.Remove(datas[i]);
						break;
					}
						
				}
			}
		}
		
		return list.ToArray();
	}

	public static TreasureBoxData[] GetGiftDataAll()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		// Each getter reads a different pool list: gifts, treasure gifts, received gifts and
		// received trophy rewards.
		TreasureBoxData[] datas = pool.GetList(ServerDataPool.eDataType.UserGiftData).GetDataAll<TreasureBoxData>();
		return datas;
	}
	
	public static TreasureBoxData[] GetTreasureGiftDataAll()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		TreasureBoxData[] datas = pool.GetList(ServerDataPool.eDataType.UserTreasureGiftData).GetDataAll<TreasureBoxData>();
		return datas;
	}
	
	public static TreasureBoxData[] GetReceivedGiftDataAll()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		TreasureBoxData[] datas = pool.GetList(ServerDataPool.eDataType.ReceivedGiftData).GetDataAll<TreasureBoxData>();
		return datas;
	}

	public static TreasureBoxData[] GetReceivedMissionDataAll()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		TreasureBoxData[] datas = pool.GetList(ServerDataPool.eDataType.ReceivedTrophyData).GetDataAll<TreasureBoxData>();
		return datas;
	}
}
}
