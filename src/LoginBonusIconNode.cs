/*
 * Draws one day's cell of the login-bonus grid. Setup writes the day number, fills the icon and
 * name from a reward id and shows the got mark. PlayBonusGet swaps the got mark for the get
 * effect, and StopBonusGet swaps them back. The effect object is optional and null-checked; the
 * got image is not.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common;


/// <summary>
/// ログインボーナス本体の一ヶ日。
/// </summary>
public class LoginBonusIconNode : MonoBehaviour
{
    [SerializeField]
    private Text m_DayText;

    [SerializeField]
    private Text m_BonusItemName;
    [SerializeField]
    private MenuParts_ItemIcon m_ItemIcon;

    // オブジェクトオンオフ型（GetEffectを親に持っているものをON）
    [SerializeField]
    private Image m_GetImage;
    [Header("エフェクト")]
    [SerializeField]
    private GameObject m_GetEffect;

    /// <summary>
    /// Reads the name from the icon, so it reflects whichever reward the last Setup loaded.
    /// </summary>
    public string RewardItemName
    {
        get { return m_ItemIcon.ItemName; }
    }

    //ボーナスをもらった時
    public void Setup(int day, int rewardId, bool isGet)
    {
        //Getのエフェクトなるものがあったらfalse
        if (m_GetEffect != null)
        {
            // Clears any effect left on from an earlier PlayBonusGet, since the node is reused
            // when the week changes.
            m_GetEffect.gameObject.SetActive(false);
        }

        //何日目か
        m_DayText.text = day.ToString();

        //アイコンデータ
        m_ItemIcon.SetupIconWithRewardId(rewardId);
        // Read after SetupIconWithRewardId so that the name matches the newly loaded reward.
        m_BonusItemName.text = m_ItemIcon.ItemName;

        //ゲットした
        m_GetImage.gameObject.SetActive(isGet);
    }

    //ボーナスをもらう演出を展開させる
    public void PlayBonusGet()
    {
        if (m_GetEffect != null)
        {
            m_GetEffect.gameObject.SetActive(true);
        }

        // The got mark is hidden while the effect plays; StopBonusGet turns it back on.
        m_GetImage.gameObject.SetActive(false);
    }

    //ボーナスをもらった直後の空白をなくす
    public void StopBonusGet()
    {
        if (m_GetEffect != null)
        {
            m_GetEffect.gameObject.SetActive(false);
        }

        m_GetImage.gameObject.SetActive(true);
    }

    public void PlayNextEffect()
    {
    }

    public void PlayChangeEffect()
    {
    }

    public void StopChangeEffect()
    {
    }
}
