/*
 * Presents the season-reset reward screen in stages, driven by a PlayMakerFSM on the same object.
 * Setup fills in the rank plate, reward box, arena icon and starting points, stores the close
 * callback and activates the object. Background taps send "Next" to the FSM, and each FSM_ method
 * plays or reverses one fade tween. FSM_Close reverses the root fade; once it finishes, it hides
 * the object and runs the close callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Sound;

public class Menu_SeasonResetReward : MonoBehaviour
{
    private PlayMakerFSM m_FSM;

    [SerializeField]
    private YTweenCanvasGroupAlpha m_RootTween;
    [SerializeField]
    private YTweenCanvasGroupAlpha m_SeasonRewardTween;
    [SerializeField]
    private YTweenCanvasGroupAlpha m_NextSeasonTween;

    [SerializeField]
    private Button m_BGButton;

    [SerializeField]
    private TreasureBoxIcon m_RewardBoxImage;
    [SerializeField]
    private ArenaTitle m_SeasonRankPlate;
    [SerializeField]
    private ArenaIcon m_ArenaIcon;
    [SerializeField]
    private Text m_SeasonStartRatioText;

		/// <summary>
		/// 閉じる時のACTION
		/// </summary>
		private Action m_CloseCB;

    void Start()
    {
        m_FSM = this.GetComponent<PlayMakerFSM>();

        this.m_BGButton.onClick.AddListener(()=>{
            OnPushBackGround();
        });
    }

    public void Setup(int rank, Action closeCB)
    {
        this.m_CloseCB = closeCB;
        m_SeasonRankPlate.SetupWithRank(rank);
        m_RewardBoxImage.SetupSeasonTreasureWithRank(rank);
        m_ArenaIcon.Setup(rank);

        // The rank's season starting points are used when positive; zero or a negative value falls
        // back to the user's current arena points, e.g. 0 with a user at 1500 shows 1500.
        int ratio = Scramble.Game.Master.ArenaRankData.GetWithRank(rank).season_initial_rank_point;
        if (ratio <= 0) {
            ratio = Scramble.Game.Master.UserData.GetData().arena_point;
        }
        m_SeasonStartRatioText.text = ratio.ToString();

        this.gameObject.SetActive(true);
    }

    private void OnPushBackGround()
    {
        m_FSM.SendEvent("Next");
    }

    #region FSM

    void FSM_RootFadeIn()
    {
        m_RootTween.ResetTween();
    }

    void FSM_SeasonReward()
    {
        m_SeasonRewardTween.ResetTween();
    }

    void FSM_SeasonRewardFadeOut()
    {
        m_SeasonRewardTween.ReverseTween();
    }

    void FSM_NextSeason()
    {
        m_NextSeasonTween.ResetTween();
    }

    void FSM_Close()
    {
        // Each FSM_Close adds a listener that removes itself once it has run.
        UnityEngine.Events.UnityAction onFinish = null;
        onFinish = () =>
        {
            // Removing the listener before anything else keeps later reversals of the root tween
            // from hiding the object or firing the callback again.
            this.m_RootTween.FinishEvent.RemoveListener(onFinish);
						this.gameObject.SetActive(false);
            m_CloseCB();
        };
        this.m_RootTween.FinishEvent.AddListener(onFinish);
        this.m_RootTween.ReverseTween();
    }

    #endregion
}
