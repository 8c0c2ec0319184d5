/*
 * Shows a card placement guide made of left and right lane tips plus two river tips. On the
 * negative board side, SetPlane rotates the guide 180 degrees and swaps the left and right
 * references; it then hides both river tips. ShowGuide measures each lane's usable length,
 * positions the tips, decides river visibility and activates the guide. Update keeps the object
 * inactive while no guide is requested and counts down the auto-hide time.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;

namespace Scramble.InGame.View
{
	public class UseCardCheckerView : MonoBehaviour
	{
        [SerializeField]
        private Transform m_tipCenter;
        [SerializeField]
        private Transform m_tipRight;
        [SerializeField]
        private Transform m_tipLeft;
        [SerializeField]
        private Transform m_tipRiverRight;
        [SerializeField]
        private Transform m_tipRiverLeft;

		/// <summary>
		/// Request flag read by Update. While it is false, Update deactivates the object even if
		/// something else enabled it.
		/// </summary>
		private bool m_showGuite;
        private float m_autoHideTime;

        private const float DEFAULT_GUIDE_SHOW_TIME = 2.0f;
        /// <summary>
        /// ShowGuide passes this value, so its auto-hide countdown lasts 9999 seconds.
        /// </summary>
        private const float UNLIMITED_GUIDE_SHOW_TIME = 9999.0f;

        public void SetPlane()
        {
            if (Utility.GetBoardAbsoluteLocation() == Model.Board.AbsoluteLocation.NEGATIVE)
            {
                this.transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

                // The swap runs on every call on the negative side, so a second call would swap
                // the references back.
                Transform tmp = m_tipLeft;
                m_tipLeft = m_tipRight;
                m_tipRight = tmp;

                tmp = m_tipRiverLeft;
                m_tipRiverLeft = m_tipRiverRight;
                m_tipRiverRight = tmp;
            }

            m_tipRiverLeft.parent.parent.gameObject.SetActive( false );
            m_tipRiverRight.parent.parent.gameObject.SetActive( false );
        }

        public void Update()
		{
            if (!m_showGuite)
			{
                if (gameObject.GetActive())
                {
                    gameObject.SetActive( false );
                }

				return;
			}

            // A time of zero or less turns auto-hide off, and the guide stays until HideGuide.
            if (0.0f < m_autoHideTime)
			{
                m_autoHideTime -= Time.deltaTime;
                if( m_autoHideTime <= 0.0f )
                {
                    HideGuide();
                }
            }
		}

        public void ShowGuideAtTime( float timeSec )
        {
            m_autoHideTime = timeSec;
            gameObject.SetActive( true );
            m_showGuite = true;
        }

        public void ShowGuide( InGameController igc, bool isUnlimited, bool enableRiverCover )
        {
            ChangeGuideRangeCore( igc, isUnlimited, UNLIMITED_GUIDE_SHOW_TIME, enableRiverCover );
        }

        public void HideGuide()
		{
            gameObject.SetActive( false );
            m_showGuite = false;
		}

        private void ChangeGuideRangeCore( InGameController igc, bool isUnlimited, float time, bool enableRiverCover )
        {
            FFloat32 rightRange = Model.UseCardChecker.CalcLaneLength( igc.board, Model.Board.Side.PLAYER_TEAM, true, isUnlimited, false );
            FFloat32 leftRange = Model.UseCardChecker.CalcLaneLength( igc.board, Model.Board.Side.PLAYER_TEAM, false, isUnlimited, false );

            // Each tip takes the range computed for the opposite flag: m_tipRight is sized by the
            // range computed with false, and m_tipLeft by the one computed with true.
            SetGuideLength( m_tipRight, igc.board, leftRange );
            SetGuideLength( m_tipLeft, igc.board, rightRange );

            // A river tip shows only when river cover is enabled and the enemy has no fort on that
            // side. HasFortSide(true) pairs with the left river tip.
            SetGuideRiverLength( m_tipRiverLeft, igc.board, enableRiverCover && !igc.board.GetEncampmentInfo( Model.Board.Side.ENEMY_TEAM ).HasFortSide( true ) );
            SetGuideRiverLength( m_tipRiverRight, igc.board, enableRiverCover && !igc.board.GetEncampmentInfo( Model.Board.Side.ENEMY_TEAM ).HasFortSide( false ) );

            ShowGuideAtTime( time );
        }

        private void SetGuideLength( Transform tip, Model.Board board, FFloat32 ratio )
        {
            // Ratios above 0.98 count as the full lane, so that lane's whole guide is hidden
            // instead of drawn.
            if (ratio.FloatValue > 0.98f)
            {
                tip.parent.parent.gameObject.SetActive( false );
            }
            else
            {
                tip.parent.parent.gameObject.SetActive( true );
                Vector3 pos = tip.localPosition;
                // The offset grows as the ratio falls. A ratio of 0.75 places the tip at
                // -(FILED_SIZE * 2 * 0.25), which is -0.5 * FILED_SIZE; a ratio of 0 gives -2 *
                // FILED_SIZE.
                pos.x = -(Model.Board.FILED_SIZE.FloatValue * 2.0f * (1.0f - ratio.FloatValue));
                tip.localPosition = pos;
            }
        }

        private void SetGuideRiverLength( Transform tip, Model.Board board, bool isTargetSideBroken )
        {
            if (isTargetSideBroken)
            {
                //表示
                if (!tip.parent.parent.gameObject.activeSelf)
                {
                    tip.parent.parent.gameObject.SetActive( true );
                }
                Vector3 pos = tip.localPosition;
                // The tip sits at minus the full river width on x, and its parent moves by half
                // the width on z.
                pos.x = (-board.river.halfWidth).FloatValue * 2.0f;
                tip.localPosition = pos;

                pos = tip.parent.localPosition;
                pos.z = board.river.halfWidth.FloatValue;

                tip.parent.localPosition = pos;
            }
            else
            {
                //非表示
                if (tip.parent.parent.gameObject.activeSelf)
                {
                    tip.parent.parent.gameObject.SetActive( false );
                }
            }
        }
	}
}
