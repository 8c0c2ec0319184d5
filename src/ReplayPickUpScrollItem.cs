/*
 * A pick-up replay card that shows both sides of a battle: names, lord images, results, points,
 * guild emblems and deck cards. Init first applies the device's viewed state and then runs the
 * base Init, which fills the player and opponent history and battle data that everything after it
 * reads. The view button plays with referer "sot_tv", return value 3 and the arena rank passed in.
 * The two detail buttons load user information for either side. The isViewed setter switches
 * between the versus and result presentation and recolours the frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Game.Common.Card.Parts;
using Scramble.Lib.Device;

public class ReplayPickUpScrollItem : ReplayBaseNode
{
    public int arenaRank = -1;

    #region 変数
    /// <summary> プレイヤーのロードイメージ </summary>
    [SerializeField]
    private ScrambleImage m_playerLordImage;

    /// <summary> プレイヤー名 </summary>
    [SerializeField]
    private Text m_playerNameText;

    /// <summary> プレイヤー戦績リザルト絵 </summary>
    [SerializeField]
    private ScrambleImage m_playerResultImage;

    /// <summary> プレイヤーポイント </summary>
    [SerializeField]
    private Text m_playerPointText;

    /// <summary> プレイヤーギルド </summary>
    [SerializeField]
    private Text m_playerGuildNameText;

    /// <summary>
    /// Player guild emblem; Init enables useAlphaTexture on it before setting its sprite.
    /// </summary>
    [SerializeField]
    private ScrambleImage m_playerGuildEmblemIcon;

    /// <summary> 相手のロードイメージ </summary>
    [SerializeField]
    private ScrambleImage m_opponentLordImage;

    /// <summary> 相手の名前 </summary>
    [SerializeField]
    private Text m_opponentNameText;

    /// <summary> 相手の戦績リザルト絵 </summary>
    [SerializeField]
    private ScrambleImage m_opponentResultImage;

    /// <summary> 相手のポイント </summary>
    [SerializeField]
    private Text m_opponentPointText;

    /// <summary> 相手のギルド </summary>
    [SerializeField]
    private Text m_opponentGuildNameText;

    /// <summary> 相手のギルドアイコン </summary>
    [SerializeField]
    private ScrambleImage m_opponentGuildEmblemIcon;

    /// <summary> プレイヤーのデッキ置き場配列 </summary>
    [SerializeField]
    private RectTransform[] m_playerDeckTransList;

    /// <summary> プレイヤーのカードイメージ </summary>
    [SerializeField]
    private CardImage[] m_playerCardImageList;

    /// <summary> プレイヤーのレベル配列 </summary>
    [SerializeField]
    private Text[] m_playerCardLevelList;

    /// <summary> 相手のデッキ置き場配列 </summary>
    [SerializeField]
    private RectTransform[] m_opponentDeckTransList;

    /// <summary> 相手のカードイメージ </summary>
    [SerializeField]
    private CardImage[] m_opponentCardImageList;

    /// <summary> 相手のレベル配列 </summary>
    [SerializeField]
    private Text[] m_opponentCardLevelList;

    /// <summary> プレイヤーの情報を見るボタン </summary>
    [SerializeField]
    private Button m_hostUserDetailButton;

    /// <summary> 相手のの情報を見るボタン </summary>
    [SerializeField]
    private Button m_guestUserDetailButton;

    /// <summary> VSオブジェクト </summary>
    [SerializeField]
    private GameObject m_versusObj;

    /// <summary> 再生オブジェクト </summary>
    [SerializeField]
    private GameObject m_viewObj;

    /// <summary> ホスト側のリザルトオブジェクト </summary>
    [SerializeField]
    private GameObject m_resutHostObj;

    /// <summary> ゲスト側のリザルトオブジェクト </summary>
    [SerializeField]
    private GameObject m_resutGuestObj;

    /// <summary> リザルトのポイントオブジェクト </summary>
    [SerializeField]
    private GameObject m_resutPointObj;

    /// <summary> フレーム </summary>
    [SerializeField]
    private ScrambleImage m_frameImage;

    /// <summary> 未再生の色 </summary>
    [SerializeField]
    private Color m_notviewColor = Color.white;

    /// <summary> 再生済みの色 </summary>
    [SerializeField]
    private Color m_viewedColor = Color.white;

    #endregion

    #region プロパティ
    /// <summary> 再生済みかどうか </summary>
    public bool isViewed {
        // Setter only. true hides the versus object and shows the view object plus the point and
        // both result objects, with the viewed frame colour; false does the reverse. It also sets
        // the base m_isViewed flag that ViewApi checks before recording a play.
        set {
            this.m_isViewed = value;

            this.m_versusObj.SetActive(!value);
            this.m_viewObj.SetActive(value);

            this.m_resutPointObj.SetActive(value);
            this.m_resutHostObj.SetActive(value);
            this.m_resutGuestObj.SetActive(value);

            if (this.m_isViewed)
            {
                m_frameImage.color = m_viewedColor;
            }
            else
            {
                m_frameImage.color = m_notviewColor;
            }
        }
    }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public void Init(UserReplayData data, int selectArena)
    {
        arenaRank = selectArena;

        // 再生済みかどうか
        isViewed = DeviceManager.CheckReplayView(data.replay_id);

        // base.Init must run before the rest, because it sets the history and battle data read
        // below. The viewed state applied above is not changed by it.
        base.Init(data);

        // Referer "sot_tv" makes ViewApi record the view on the device and store this card's arena
        // rank before the scene changes.
        this.m_viewButton.onClick.AddListener( () =>
        {
            OnView("sot_tv", 3, selectArena);
        } );

        // Both detail buttons read the history fields only when clicked, so they show whichever
        // side Init placed in the player and opponent fields.
        this.m_hostUserDetailButton.onClick.AddListener( () =>
        {
            StartCoroutine(LoadOtherData(m_playerHistoryData.user_id));
        } );

        this.m_guestUserDetailButton.onClick.AddListener( () =>
        {
            StartCoroutine(LoadOtherData(m_opponentHistoryData.user_id));
        } );

        m_playerPointText.text = m_playerHistoryData.BattleResultScore.ToString();
        m_opponentPointText.text = m_opponentHistoryData.BattleResultScore.ToString();
        // Every "n" in the label's current text is replaced with view_count, so a label reading
        // "n" shows "12" for twelve views.
        m_viewCountText.text = m_viewCountText.text.Replace("n", serverData.view_count.ToString());

        // プレイヤー側のセット
        m_playerNameText.text           = m_playerHistoryData.user_name;
        m_playerLordImage.sprite        = GetLordImage(m_playerHistoryData.user_icon_id, m_playerHistoryData.user_deck_detail.lord_id);
        m_playerResultImage.sprite      = GetResultSprite(m_playerHistoryData.battle_result);
        // Both emblem images switch to alpha textures before their sprites are set.
        m_playerGuildEmblemIcon.useAlphaTexture = true;
        m_opponentGuildEmblemIcon.useAlphaTexture = true;
        // Guild labels follow the same host split as the base Init: the user's own guild goes on
        // the player side only when the user's history is flagged host.
        if (data.user_battle_history.is_host)
        {
            m_playerGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(m_serverData.user_guild_emblem_id));
            m_playerGuildNameText.text = m_serverData.user_guild_name;

            m_opponentGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(m_serverData.enemy_guild_emblem_id));
            m_opponentGuildNameText.text = m_serverData.enemy_guild_name;
        }
        else
        {
            m_playerGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(m_serverData.enemy_guild_emblem_id));
            m_playerGuildNameText.text = m_serverData.enemy_guild_name;

            m_opponentGuildEmblemIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(m_serverData.user_guild_emblem_id));
            m_opponentGuildNameText.text = m_serverData.user_guild_name;
        }

        // Fills one level label and one card image per player deck slot, taken from the matching
        // deckCards entry.
        CreateCard(playerBattleData, m_playerDeckTransList, m_playerCardLevelList, m_playerCardImageList);

        // 対戦相手側のセット
        m_opponentNameText.text     = m_opponentHistoryData.user_name;
        m_opponentLordImage.sprite  = GetLordImage(m_opponentHistoryData.user_icon_id, m_opponentHistoryData.user_deck_detail.lord_id);

        // Uses the same 1-based rule as GetResultSprite, but an out-of-range value leaves the
        // current sprite in place instead of clearing it.
        if(m_opponentHistoryData.battle_result > 0 && m_opponentHistoryData.battle_result <= m_resultSpriteList.Length)
            m_opponentResultImage.sprite = m_resultSpriteList[m_opponentHistoryData.battle_result - 1];

        CreateCard(opponentBattleData, m_opponentDeckTransList, m_opponentCardLevelList, m_opponentCardImageList);
    }

    /// <summary>
    /// Uses transList only for its count. Slot i takes the level and card master of deckCards[i],
    /// so levelList, cardList and deckCards need at least as many entries as transList.
    /// </summary>
    private void CreateCard(BattleUserData battleUserData, RectTransform[] transList, Text[] levelList, CardImage[] cardList)
    {
        var index = 0;
        foreach (var node in transList)
        {
            levelList[index].text = battleUserData.deckCards[index].level.ToString();
            cardList[index].Setup(battleUserData.deckCards[index].GetCardMaster());
            index++;
        }
    }

    /// <summary>
    /// すべてのオブジェクトのレイキャストを切る
    /// </summary>
    /// <param name="parentObj"></param>
    private void AllObjRayCastOff(GameObject parentObj)
    {
        // すべて子オブジェクト持ってくる
        var objList = new List<GameObject>();
        GetAllObj(parentObj, ref objList);

        // イメージのみレイキャストターゲットをオフに
        foreach (var obj in objList)
        {
            var image = obj.GetComponent<ScrambleImage>();
            if (image != null)
            {
                image.raycastTarget = false;
            }
            else
            {
                var text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.raycastTarget = false;
                }
            }
        }
    }

    /// <summary>
    /// 指定オブジェクトの持つ子オブジェクトをリストに格納
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="allObjList"></param>
    private void GetAllObj(GameObject obj, ref List<GameObject> allObjList)
    {
        var objTrans = obj.GetComponentInChildren<Transform>();
        if(objTrans.childCount == 0){
            return;
        }

        foreach (Transform childTrans in objTrans)
        {
            allObjList.Add(childTrans.gameObject);
            GetAllObj(childTrans.gameObject, ref allObjList);
        }
    }
}
