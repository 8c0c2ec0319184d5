/*
 * Fills a servant card status panel from a user card and its master record. Setup is the entry
 * point: it sets the names, the card view, the level texts, the rarity base image, the
 * collaboration logo and the description. It also starts the characteristics movie, which is
 * downloaded in a coroutine and played once the file is present. The help and card buttons are
 * rebound on each Setup call. SetCardDisplayView later swaps between the card layout and the full
 * movie view, pausing and resuming both movies around the swap.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO;
using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Servant.UI;
using Scramble.Game.Sound;
using Scramble.InGame;
using Scramble.Lib;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using Scramble.Lib.Sound;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;

public class MenuParts_ServantStatusCardInformation : MonoBehaviour
{
    [SerializeField]
    private Text m_nameText;

    [SerializeField]
    private Text m_subNameText;

    [SerializeField]
    private GameObject m_subNameObj;

    [SerializeField]
    private MenuParts_UnitDescription m_UnitDescription;

    [SerializeField]
    private CardView m_CardView;

    [SerializeField]
    private Button m_CardPushButton;

    [SerializeField]
    private Text m_NowLevelText;
    [SerializeField]
    private Text m_MaxLevelText;

    /// <summary>
    /// Plays the downloaded characteristics movie; its quality settings are reset before each
    /// playback starts.
    /// </summary>
    [SerializeField]
    private MovieAttacher m_CharacteristicsMovie;
    [SerializeField]
    private Button m_HowToButton;

    [SerializeField]
    private Image m_CollaborationLogoImage;

    [SerializeField]
    private Image m_CardBaseImage;

    [SerializeField]
    private GameObject m_RightInformation;

    [SerializeField]
    private GameObject m_StatusDetail;

    [SerializeField]
    private GameObject m_SingleAbility;

    [SerializeField]
    private GameObject m_PowerUpButtons;

    private System.Action m_CardPushCallBack;

    /// <summary>
    /// Handle of the running download-and-play coroutine, kept so a new request can stop the
    /// previous one and only the latest path is polled.
    /// </summary>
    private Coroutine m_MovieCoroutine;

    /// <summary>
    /// セットアップします。
    /// </summary>
    /// <param name="userData"></param>
    /// <param name="masterData"></param>
    /// <param name="outGameCard"></param>
    /// <param name="cardPushCallback"></param>
    public void Setup(UserCardData userData, CardMasterData masterData, MenuConfig_OutGameCard outGameCard, System.Action cardPushCallback)
    {
        m_nameText.text = masterData.name;

        // サブネーム
        if (!string.IsNullOrEmpty(masterData.sub_name))
        {
            m_subNameObj.SetActive(true);
            m_subNameText.text = masterData.sub_name;
        }
        else
        {
            m_subNameObj.SetActive(false);
        }

        PlayCardMovie(userData);

        //カードの情報
        SetLevel(userData);

        //カードの情報
        SetCardBaseImage(masterData.rarity_enum);

        // The movie path is built from the master id, for example id 1203 gives
        // "OutGame/Unit/unit_demo_1203.usm".
        PlayCharacteristicsMovie("OutGame/Unit/unit_demo_" + masterData.id + ".usm");

        // Existing listeners are removed first so repeated Setup calls on the same panel do not
        // stack handlers; the lambda captures this card's id.
        m_HowToButton.onClick.RemoveAllListeners();
        m_HowToButton.onClick.AddListener(() => OpenHowToCard(masterData.id));

        SetCollaborationLogo(masterData.collabo_logo_image_path);

        SetCardDescription(masterData);

        // The push button invokes the callback passed to this Setup call, replacing the one from
        // any earlier call.
        m_CardPushButton.onClick.RemoveAllListeners();
        m_CardPushButton.onClick.AddListener(() =>
        {
            cardPushCallback();
        });
    }

    void SetCardDescription(CardMasterData masterData)
    {
        m_UnitDescription.SetUp(masterData);
    }

    /// <summary>
    //レベル関係の表示をセットアップ
    /// </summary>
    private void SetLevel(UserCardData userData)
    {
        // The current level shows displayLevel while the maximum shows the current upper limit
        // rather than a fixed cap.
        m_NowLevelText.text = userData.displayLevel.ToString();
        m_MaxLevelText.text = userData.NowUpperLimitLevel.ToString();
    }

    /// <summary>
    /// サーヴァントカードを再生する
    /// </summary>
    /// <param name="viewCardID">表示するカードのID</param>
    public void PlayCardMovie(UserCardData userData)
    {
        // A user card with id 0 is shown from its master data; any other id is shown from the user
        // record itself.
        if (userData.id == 0)
        {
            CardMasterData masterData = userData.GetCardMaster();
            m_CardView.Setup(masterData, null);
        }
        else
        {
            m_CardView.Setup(userData, null, false);
        }
    }


    /// <summary>
    /// コラボロゴ表示を設定
    /// </summary>
    /// <param name="logoPath">ロゴへのパス</param>
    private void SetCollaborationLogo(string logoPath)
    {
        // A null or empty path hides the logo object; otherwise the sprite is fetched by path and
        // the object is shown.
        if (string.IsNullOrEmpty(logoPath))
        {
            m_CollaborationLogoImage.gameObject.SetActive(false);
        }
        else
        {
            m_CollaborationLogoImage.gameObject.SetActive(true);
            m_CollaborationLogoImage.sprite = AssetManager.Instance.GetSingleAsset(logoPath, typeof(Sprite)) as Sprite;
        }
    }

    //ここにベース画像もセットアップで読み込む処理を追加していく
    private void SetCardBaseImage(CardMasterData.eRarity rarity)
    {
        // NORMAL and any rarity not listed in the switch keep this default name; each of the three
        // other rarities replaces it.
        string cardName = "ui_servant_base_br";

        switch (rarity)
        {
            case CardMasterData.eRarity.NORMAL:
                break;
            case CardMasterData.eRarity.RARE:
                cardName = "ui_servant_base_sr";
                break;
            case CardMasterData.eRarity.SUPERRARE:
                cardName = "ui_servant_base_gr";
                break;
            case CardMasterData.eRarity.ULTIMATERARE:
                cardName = "ui_servant_base_le";
                break;
        }
        // The chosen name is looked up under the "multiassets/" prefix, so RARE resolves to
        // "multiassets/ui_servant_base_sr".
        string resourceID = "multiassets/" + cardName;

        m_CardBaseImage.sprite = AssetManager.Instance.GetAsset(resourceID, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// キャラクター特徴ムービー再生
    /// </summary>
    public void PlayCharacteristicsMovie(string moviePath)
    {
        m_CharacteristicsMovie.quarity.draw = 1;
        m_CharacteristicsMovie.quarity.skip = 0;
        // Stopping the earlier coroutine ends its wait, so a movie that finishes downloading late
        // is not played over the newer one.
        if (m_MovieCoroutine != null)
        {
            StopCoroutine(m_MovieCoroutine);
        }
        m_MovieCoroutine = StartCoroutine(CoPlayServantMovie(moviePath));
    }

    /// <summary>
    ///キャラクター特徴ムービー再生コルーチン
    /// </summary>
    private IEnumerator CoPlayServantMovie(string moviePath)
    {
        // An empty path ends the coroutine without requesting any download.
        if (string.IsNullOrEmpty(moviePath))
        {
            yield break;
        }

        // The path is queued and the download started; the loop below then checks once per frame
        // and plays the movie from its local file path as soon as it is reported downloaded.
        Scramble.Game.Common.DownloadManager.instance.AddRequest(moviePath);
        Scramble.Game.Common.DownloadManager.instance.StartDownload();

        bool isLoaded = false;
        while (isLoaded == false)
        {
            if (Scramble.Game.Common.DownloadManager.instance.IsDownloaded(moviePath))
            {
                isLoaded = true;
                m_CharacteristicsMovie.PlayMovie(ResourceFile.GetFilePath(moviePath), true);
                break;
            }

            yield return null;
        }
    }

    private void OpenHowToCard(int cardId)
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL), null, 0f);

        string url = null;
        string urlId = "HowToCard";

        url = ServerURL.GetWebViewHTTPHead() + ServerURL.GetHostName() + "/web_view/help/conquest/" + cardId;

        // Setup is called on the shared web view window before it is made visible.
        WebViewWindow.Instance.Setup();

        // The string id is mapped to the matching WebViewWindow enum member when one of that name
        // exists; otherwise Max is passed.
        WebViewWindow.eUrlId enUrlId = WebViewWindow.eUrlId.Max;
        if (System.Enum.IsDefined(typeof(WebViewWindow.eUrlId), urlId))
        {
            enUrlId = (WebViewWindow.eUrlId)System.Enum.Parse(typeof(WebViewWindow.eUrlId), urlId);
        }

        if (url.Length > 0)
        {
            // The window is shown through a coroutine run on this component, so it stops if this
            // object is deactivated or destroyed.
            StartCoroutine(WebViewWindow.Instance.VisibleWindow(enUrlId, url));
        }
        else
        {
            StartCoroutine(WebViewWindow.Instance.VisibleWindow(enUrlId));
        }
    }

    /// <summary>
    /// カード及び動画表示/非表示を切り替えます。
    /// </summary>
    /// <param name="sw"></param>
    public void SetCardDisplayView(bool sw)
    {
        // Pausing happens while the card view is still active, before the panels are hidden.
        if (sw)//カードから動画に切り替えるなら、一度停止して戻したときに先頭から再開になるようにする
        {
            m_CharacteristicsMovie.PauseMovie(sw);
            m_CardView.PauseMovie(sw);
        }

        // The card, right-hand information, ability, status detail and power-up objects all share
        // one visibility, the inverse of sw.
        m_CardView.gameObject.SetActive(!sw);
        m_RightInformation.SetActive(!sw);
        m_SingleAbility.SetActive(!sw);
        m_StatusDetail.SetActive(!sw);
        m_PowerUpButtons.SetActive(!sw);

        // Resuming happens only after the card view object has been re-activated.
        if (!sw)//動画からカードに戻すならパブ後に再生状態にさせる
        {
            m_CharacteristicsMovie.PauseMovie(sw);
            m_CardView.PauseMovie(sw);
        }
    }
}
