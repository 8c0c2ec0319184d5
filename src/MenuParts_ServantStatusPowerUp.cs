/*
 * Shows three power-up commands for a servant card: soul power-up, ether power-up and ether
 * conversion, held at indexes 0, 1 and 2 of m_CommandData. Setup reads the owned soul material and
 * the user's ether, compares them with the next level's composite table and updates counts,
 * gauges, ready states and gold cost. The first two buttons open the exchange screen found in the
 * scene. Conversion opens the ether converter, which re-runs Setup with the same card and mode
 * when it calls back.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.Game.Servant.UI;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;

public class MenuParts_ServantStatusPowerUp : MonoBehaviour
{
    /// <summary>
    /// One command's UI: the gauge object, the ready object shown when enough is held, the object
    /// shown while the button is off, the labels and the button itself.
    /// </summary>
    [System.Serializable]
    private class PowerUpCommandData
    {
        public GameObject m_GuageModeObject;
        public GameObject m_ReadyModeObject;
        public GameObject m_ButtonOffModeObject;
        public Text m_TitleText;
        public Text m_CountText;
        public UGUIGuage m_Guage;
        public Text m_GoldText;
        public Button m_Button;
    }

    [SerializeField]
    PowerUpCommandData[] m_CommandData;

    [SerializeField]
    private Text m_EtherLeftTimeText;

    [SerializeField]
    MenuParts_EtherConvert m_EtherConvert;

    /// <summary>
    /// Card and off-mode flag from the last Setup, reused by the button handlers and the conversion
    /// callback.
    /// </summary>
    UserCardData m_UserCardData;
    UserMaterialData[] m_MaterialData;
    private bool m_ButtonOffMode;

    void Start()
    {
        // Listeners are bound once by index, so m_CommandData needs at least three entries in this
        // order.
        m_CommandData[0].m_Button.onClick.AddListener(OnPushPowerUpButton);
        m_CommandData[1].m_Button.onClick.AddListener(OnPushEtherPowerUpButton);
        m_CommandData[2].m_Button.onClick.AddListener(OnPushConvetButton);
    }

    public void Setup(UserCardData userData, bool buttonOff = false)
    {
        m_UserCardData = userData;
        m_ButtonOffMode = buttonOff;

        // ON OFFの設定
        SetButtonMode(0, !buttonOff);
        SetButtonMode(1, !buttonOff);

        // 下位テーブルを表示していたら操作を受け付けない
        if (buttonOff)
        {
            // With buttons off the method returns here, so counts, gauges and gold texts keep
            // whatever the previous Setup wrote.
            return;
        }

        m_MaterialData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
        // Soul is the quantity of the power-up material whose card_id matches this card; if there
        // is no such material, soul is 0.
        UserMaterialData material = m_MaterialData.FirstOrDefault(item => item.type == UserMaterialData.eType.PowerupMaterial && item.card_id == m_UserCardData.card_id);
        int soul = material == null ? 0 : material.quantity;

        CardCompositeTablesMasterDataList table = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;

        // A null next table means no further level exists; both maximums then become 0 and both
        // buttons are turned off below.
        CardCompositeTablesMasterData nextTable = table.GetNextLevelTable(userData);

        // ソウル
        int soulMax = nextTable == null ? 0 : nextTable.need_medal;

        // 最大強化
        if (nextTable == null)
        {
            SetButtonMode(0, false);
        }

        // Example: holding 1500 soul with need_medal 2000 shows "1,500/2,000" in white; at the top
        // level soulMax is 0, so any amount counts as enough and the text turns yellow.
        SetParameter(m_CommandData[0].m_CountText, soul, soulMax);

        // エーテル
        UserData userState = UserData.GetData();
        int ether = userState == null ? 0 : userState.ether;

        int etherMax = nextTable == null ? 0 : nextTable.need_ether;
        SetParameter(m_CommandData[1].m_CountText, ether, etherMax);

        // エーテル強化は1日1回まで。不可能な場合は時間を表示する
        if (userState.isEtherPowerUpOK || userState.level > userData.level)
        {
            // The wait time is cleared when ether power-up is allowed or the user's level exceeds
            // the card's level; otherwise NextEtherPowerUpTime is shown.
            m_EtherLeftTimeText.text = string.Empty;
        }
        else
        {
            // 制限時間
            m_EtherLeftTimeText.text = userState.NextEtherPowerUpTime;
        }

        // 最大強化
        if (nextTable == null)
        {
            // This must follow the wait-time assignment, because turning button 1 off also clears
            // that text.
            SetButtonMode(1, false);
        }

        // ゲージ描画
        m_CommandData[0].m_Guage.ForceSetGuageValue(soul, 0, soulMax);
        // Each gauge gets the held amount within 0 to the required amount; then, for each command,
        // exactly one of the ready and gauge objects is shown, chosen by held >= required.
        m_CommandData[1].m_Guage.ForceSetGuageValue(ether, 0, etherMax);

        // ソウル強化可能状態の設定
        m_CommandData[0].m_ReadyModeObject.SetActive(soul >= soulMax);
        // ゲージ枠、ゲージの設定
        m_CommandData[0].m_GuageModeObject.SetActive(!(soul >= soulMax));

        // エーテル強化可能状態の設定
        m_CommandData[1].m_ReadyModeObject.SetActive(ether >= etherMax);
        // ゲージ枠、ゲージの設定
        m_CommandData[1].m_GuageModeObject.SetActive(!(ether >= etherMax));

        // 表示ゼニー
        int cost = nextTable != null ? nextTable.pay_gold : 0;
        // Both commands show the same gold cost, pay_gold of the next table, or 0 at the top
        // level.
        m_CommandData[0].m_GoldText.text = cost.ToString();
        m_CommandData[1].m_GoldText.text = cost.ToString();

        // 変換は見えるようにするだけなのでオフ
        m_CommandData[2].m_GuageModeObject.SetActive(true);
    }

    /// <summary>
    /// x / yの文字列表示を受け取った数字でセットする
    /// </summary>
    void SetParameter(Text str, int now, int max)
    {
        // A missing label is skipped without changing anything.
        if (str == null)
        {
            return;
        }

        // The "#,0" format groups thousands with the current culture's separator and shows no
        // decimals.
        str.text = now.ToString("#,0") + "/" + max.ToString("#,0");

        // Yellow marks that the held amount meets or exceeds the requirement; otherwise the text
        // is white.
        if (now >= max)
        {
            str.color = Color.yellow;
        }
        else
        {
            str.color = Color.white;
        }
    }

    void SetGoldParameter(Text str, int cost)
    {

    }

    private void SetButtonMode(int idx, bool isOn)
    {
        // Off shows the off-mode object and disables the Button component, so clicks are ignored
        // while it stays visible.
        m_CommandData[idx].m_ButtonOffModeObject.SetActive(!isOn);
        m_CommandData[idx].m_Button.enabled = isOn;

        // OFFなら時間の表示も全部不要
        if (idx == 1 && !isOn)
        {
            m_EtherLeftTimeText.text = string.Empty;
        }
    }

    /// <summary>
    /// カード強化ボタン
    /// </summary>
    private void OnPushPowerUpButton()
    {
        // The exchange screen is found by a scene search; if none exists, the press only plays the
        // sound and no tutorial starts.
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE), null, 0f);
        //↑サウンドここまで
        UIExchange uiExchange = GameObject.FindObjectOfType<UIExchange>();
        if (uiExchange != null)
        {
            uiExchange.Setup(m_UserCardData, UIExchange.eType.POWERUP_SOUL);
            //カード強化チュートリアル
            TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.POWER_UP_SOUL);
        }
    }

    private void OnPushEtherPowerUpButton()
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE), null, 0f);
        //↑サウンドここまで
        UIExchange uiExchange = GameObject.FindObjectOfType<UIExchange>();
        // Same flow as the soul button, but the exchange opens in ether mode and the ether
        // tutorial is triggered.
        if (uiExchange != null)
        {
            uiExchange.Setup(m_UserCardData, UIExchange.eType.POWERUP_ETHER);

            // チュートリアル開始
            TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.POWER_UP_ETHER);
        }
    }

    private void OnPushConvetButton()
    {
        // The converter gets the card master and a callback that re-runs Setup with the stored
        // card and mode, refreshing the counts after a conversion; the tutorial starts regardless.
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE), null, 0f);
        //↑サウンドここまで
        m_EtherConvert.Setup(m_UserCardData.GetCardMaster(), () =>
        {
            // 画面を再セットアップ
            Setup(m_UserCardData, m_ButtonOffMode);
        });

        // チュートリアル開始
        TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.CHANGE_ETHER);
    }
}
