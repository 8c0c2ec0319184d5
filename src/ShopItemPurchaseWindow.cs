/*
 * Shows a purchase window for one shop item and hides it again through the close button wired in
 * Start. One Open overload takes a catalogue entry and fills the single and ten-unit prices plus
 * an icon loaded by name. The other takes server production data and also writes the player's
 * owned stone count from the first UserData record.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemPurchaseWindow : MonoBehaviour
{
    [SerializeField]
    private Text m_PriceText = null;
    [SerializeField]
    private Text m_PriceTenText = null;
    [SerializeField]
    private Text m_HaveCountText = null;
    private string m_HaveCountFormat = null;

    [SerializeField]
    private Text m_ItemNameText = null;
    [SerializeField]
    private Text m_DetailText = null;
    [SerializeField]
    private GameObject m_goSetPlate = null;
    [SerializeField]
    private Button m_DetailButton = null;
 
    [SerializeField]
    private Image m_ItemIcon = null;

    [SerializeField]
    private Button m_OnePurchaseButton = null;
    [SerializeField]
    private Button m_TenPurchaseButton = null;
    [SerializeField]
    private Button m_CloseButton = null;

    void Start ()
    {
        m_CloseButton.onClick.AddListener(Close);
    }
	
    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void Open(ShopItemWindow.OneItemData itemData)
    {
        gameObject.SetActive(true);

        m_PriceText.text = itemData.m_Price.ToString();
        // The ten-unit price is ten times the single price with no discount, e.g. 120 gives 1200.
        m_PriceTenText.text = (itemData.m_Price  * 10).ToString();

        m_ItemNameText.text = itemData.m_ItemName;

        m_DetailText.text = itemData.m_Detail;

        string ImageName = itemData.m_ImageName;

        // The asset path is "item/" followed by the entry's image name.
        m_ItemIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("item/" + ImageName, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// ショップ商品単体決済
    /// </summary>
    /// <param name="_data"></param>
    public void Open(ShopProductionData _data)
    {
        gameObject.SetActive(true);

        m_PriceText.text = _data.price.ToString();

        m_ItemNameText.text = _data.name;

        m_DetailText.text = _data.description;

        // Uses the first record in the user data list.
        var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;//セーブデータ
        // Replaces the "9999" placeholder in the label's original text, so the count is refreshed
        // every time the window is opened this way.
        if (m_HaveCountFormat == null) m_HaveCountFormat = m_HaveCountText.text;
        m_HaveCountText.text = m_HaveCountFormat.Replace("9999", userData.vermillion_stone.ToString());
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
