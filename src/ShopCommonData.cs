using UnityEngine;

/// <summary>
/// ショップ共通データ.
/// </summary>
public class ShopCommonData : MonoBehaviour 
{
	#region 定数定義.

    // マスター定義済みの通貨種別定義
	public enum CurrencyType
	{
        /// <summary>
        /// Numbers must match server master values; the order is not numeric, since 25 comes before
        /// 24.
        /// </summary>
        Free = 0,                  // 無料
        Stone = 1,                  // 一般的な魔石
        Gold = 2,                  // ゴールド
        Ether = 3,                  // エーテル
        EventPoint = 4,                  // イベントポイント(ALOデュエル)
        Item = 22,                 // アイテム
        FreeStone = 25,            // 無課金魔石
        CompensationStone = 24,    // 補填魔石
        Money = 26,                // 課金額代替
    }
    #endregion

    /// <summary>
    /// 魔石か
    /// CURRENCY_TYPE_STONE	 // 一般的な魔石
    /// CURRENCY_TYPE_PAID_STONE	// 有償魔石
    /// CURRENCY_TYPE_COMPENSATION_STONE	// 無償魔石
    /// </summary>
    /// <param name="currencyType"></param>
    /// <returns></returns>
    public static bool IsStone(int currencyType)
    {
        switch (currencyType)
        {
            case (int)CurrencyType.Stone:
            case (int)CurrencyType.FreeStone:
            case (int)CurrencyType.CompensationStone:
                return true;
            default:
                return false;
        }
    }
} // EOC
