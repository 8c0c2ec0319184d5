/*
 * Shows the number of guaranteed slots for a shop detail, and hides the slot display when that
 * number is zero.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Scramble.Game.Master;

public class MenuParts_ShopDetailRewardCount : MonoBehaviour
{
    [SerializeField]
    private Text m_confirmText;                 //<! 確定枠（テキスト）
    [SerializeField]
    private GameObject m_confirmObj;            //<! 確定枠（ルートオブジェクト）

    /// <summary>
    /// confirmCount  確定枠数
    /// </summary>
    public void Setup(int confirmCount, TreasureBoxMasterData[] treasureBoxdatas)
    {
        m_confirmText.text = confirmCount.ToString();
        var min = treasureBoxdatas.Select(item => item.lottery_count).Min();
        var max = treasureBoxdatas.Select(item => item.lottery_count).Max();

        // The null check allows a layout without the root object; the count text is still set.
        if (m_confirmObj != null && confirmCount == 0)
        {
            //確定枠が0の場合はオブジェクトを非表示にします
            m_confirmObj.SetActive(false);
        }
    }
}
