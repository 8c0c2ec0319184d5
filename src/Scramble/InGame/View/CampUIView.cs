/*
 * Shows a camp's hit points as up to four sprite digits, taken from the view manager's number
 * font. It also hides the level and moves the camp icon for the enemy side in offline battles. It
 * extends UnitUIView; Initialize and SetHP call the base first and then apply the camp-specific
 * display.
 */
using Scramble.InGame.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class CampUIView : UnitUIView
    {
        [SerializeField] private Image m_hp0001;
        [SerializeField] private Image m_hp0010;
        [SerializeField] private Image m_hp0100;
        [SerializeField] private Image m_hp1000;

        [SerializeField] private UnityEngine.UI.Image m_campIconImage;
        [SerializeField] private Image m_campIconBg;

        #region Initializing
        /// <summary>
        /// Only caches the Animator and RectTransform on this object; the base Awake is not called.
        /// </summary>
        protected override void Awake()
        {
            animator = GetComponent<Animator>();
            rectTransform = GetComponent<RectTransform>();
        }

        // ライフ他、各種情報初期化
        public override void Initialize(
                Unit                owner,
                string              name,
                int                 level,
                Player.ConnectionType     type,
                ViewManager         viewManager,
                UnitArgBase         arg)
        {
            base.Initialize(owner, name, level, type, viewManager, arg);

            // The layout change applies only offline and only when the connection type maps to the
            // enemy board side.
            if (!Utility.IsOnlineBattleMode() &&
                Utility.GetBoardSide(type) == InGame.Model.Board.Side.ENEMY_TEAM)
            {
                InvisibleLevel();

                // キャンプ
                m_campIconImage.transform.localPosition = new Vector3(4.21f, 2.56f, 0);
                m_campIconBg.gameObject.SetActive(false);
            }
        }
        #endregion

        public override void SetHP(Unit owner, ViewManager viewManager)
        {
            base.SetHP(owner, viewManager);
            // Values of 10000 and above are capped at 9999 because only four digit images exist.
            int hp = owner.unitHelth.hp;
            if (hp >= 10000) {
                hp = 9999;
            }

            // Stays true while every higher digit so far is zero, which hides leading zeros. Once
            // a non-zero digit appears, later zeros are shown. Example: hp 305 hides the
            // thousands, then shows 3, 0 and 5.
            bool isAllZero = true;

            int n = hp / 1000;
            if (n == 0 && isAllZero) {
                m_hp1000.gameObject.SetActive(false);
            }
            else {
                isAllZero = false;
                m_hp1000.gameObject.SetActive(true);
                m_hp1000.sprite = viewManager.GetUnitHpNumFont(n);
            }

            hp %= 1000;
            n = hp / 100;
            if (n == 0 && isAllZero) {
                m_hp0100.gameObject.SetActive(false);
            }
            else {
                isAllZero = false;
                m_hp0100.gameObject.SetActive(true);
                m_hp0100.sprite = viewManager.GetUnitHpNumFont(n);
            }

            hp %= 100;
            n = hp / 10;
            if (n == 0 && isAllZero) {
                m_hp0010.gameObject.SetActive(false);
            }
            else {
                isAllZero = false;
                m_hp0010.gameObject.SetActive(true);
                m_hp0010.sprite = viewManager.GetUnitHpNumFont(n);
            }

            // The ones digit is always shown, so an hp of 0 still displays a single 0.
            hp %= 10;
            n = hp;
            isAllZero = false;
            m_hp0001.gameObject.SetActive(true);
            m_hp0001.sprite = viewManager.GetUnitHpNumFont(n);
        }
    }
}
