/*
 * A list entry for one of the user's own replays, seen from the user's side. The result image
 * comes from user_battle_history, and every opponent field comes from enemy_battle_history
 * regardless of the host flag. Init runs the base Init, sets the battle name from battle_type, and
 * wires the view button and the detail dialog. It also wires the opponent icon and lord button,
 * which both open that user's information.
 */
using Norberex.BaseSystem.Http;
using Norberex.BaseSystem.Scene;
using Norberex.Util;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.InGame.Replay;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ReplayScrollItem : ReplayBaseNode
{
    #region 変数

    /// <summary> リザルト </summary>
    [SerializeField]
    private ScrambleImage m_resultImage;

    /// <summary> ロード名Text </summary>
    [SerializeField]
    private Text m_lordPlayText;

    /// <summary> プレイヤー名 </summary>
    [SerializeField]
    private Text m_playerNameText;

    /// <summary> 対戦相手のロードイメージ </summary>
    [SerializeField]
    private ScrambleImage m_opponentLordImage;

    /// <summary>
    /// Opens the opponent's user information, the same as tapping the opponent icon.
    /// </summary>
    [SerializeField]
    private Button m_opponentLordButton;

    /// <summary> 対戦相手のアイコン </summary>
    [SerializeField]
    private UserIcon m_opponentLordIcon;

    /// <summary> 対戦相手の名前 </summary>
    [SerializeField]
    private Text m_opponentNameText;

    /// <summary> 対戦相手のアリーナポイントText </summary>
    [SerializeField]
    private Text m_opponentArenaPointText;

    /// <summary> 詳細ボタン </summary>
    [SerializeField]
    private Button m_detailButton;

    #endregion

    #region プロパティ

    /// <summary> 勝ち負けの絵 </summary>
    public Sprite resultSprite { get { return m_resultImage.sprite; } }

    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public override void Init(UserReplayData data)
    {
        base.Init(data);

        // battle_type is used 1-based, so a battle_type of 1 selects m_battleNameList[0].
        m_battleNameText.text = m_battleNameList[m_serverData.battle_type - 1];

        this.m_viewButton.onClick.AddListener( () =>
        {
            // "replay_list" skips device view recording; HOME is the replayReturn value and 0 the
            // arena rank.
            OnView("replay_list", (int)ReplayReturnPage.HOME, 0);
        } );

        // Shows the user's own battle_result, using the 1-based rule of GetResultSprite.
        m_resultImage.sprite = GetResultSprite(data.user_battle_history.battle_result);

        var lordMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).GetDataAll<LordMasterData>();

        // The "ロード名" placeholder is replaced only when a LordMasterData entry with the enemy's
        // lord id exists; otherwise the text keeps the placeholder.
        var enemyLord = lordMaster.FirstOrDefault(x => x.id == data.enemy_battle_history.user_deck_detail.lord_id);
        if (enemyLord != null) m_lordPlayText.text = m_lordPlayText.text.Replace("ロード名", enemyLord.name);

        m_opponentLordIcon.Setup(data.enemy_battle_history.user_icon_id, (id) =>
        {
            StartCoroutine(LoadOtherData(data.enemy_battle_history.user_id));
        });

        m_opponentNameText.text = data.enemy_battle_history.user_name;
        m_opponentArenaPointText.text = data.enemy_battle_history.user_arena_point.ToString();
        // The opponent lord image goes through GetLordImage, so a lord listed in m_lordIdList can
        // override the enemy's icon id.
        m_opponentLordImage.sprite = GetLordImage(data.enemy_battle_history.user_icon_id, data.enemy_battle_history.user_deck_detail.lord_id);

        this.m_opponentLordButton.onClick.AddListener( () =>
        {
            StartCoroutine(LoadOtherData(data.enemy_battle_history.user_id));
        } );

        this.m_detailButton.onClick.AddListener( () =>
        {
            ScrambleDialogUtil.ShowDialog_ReplayDetail(data, false);
        } );
    }
}
