/*
 * Keeps home screen badge state in static flags shared by the whole app and pushes some of them to
 * the footer. UpdateFooterBadge reads the flags at call time, so callers set the flags first and
 * call it afterwards. The new-info, event quest, shop exchange and sanctuary flags are not read by
 * this method.
 */
namespace Scramble.Game.Master
{
    /// <summary>
    /// ホームで使用するバッヂ情報フラグクラス
    /// </summary>
    public class HomeBadgeFlagsData 
    {

        /// <summary>
        /// !情報か
        /// </summary>
        public static bool is_new_info_flag = false;

        /// <summary>
        /// イベントクエストのバッヂ情報
        /// </summary>
        public static bool is_event_quest_batch_flag = false;


        /// <summary>
        /// ガチャのバッヂ情報
        /// </summary>
        public static bool is_gacha_batch_flag = false;

        /// <summary>
        /// 編成のバッヂ情報
        /// </summary>
        public static bool is_deck_batch_flag = false;

        /// <summary>
        /// ショップのバッヂ情報
        /// </summary>
        public static bool is_shop_batch_flag = false;

        /// <summary>
        /// ショップ交換のバッヂ情報
        /// </summary>
        public static bool is_shop_exchange_batch_flag = false;

        /// <summary>
        /// ギルドのバッヂ情報
        /// </summary>
        public static bool is_guild_batch_flag = false;

		/// <summary>
		/// エピソードのバッヂ情報 (サンクチュアリ HOMEへ表記に変更）
		/// </summary>
        public static bool is_sot_ch_batch_flag = false;

        /// <summary>
        /// イベントバトルのバッヂ情報
        /// </summary>
        public static bool is_event_battle_batch_flag = false;

        /// <summary>
        /// フッターのバッヂフラグ更新
        /// </summary>
        public static void UpdateFooterBadge() 
        {
            // Tournament, guild and servant badges are set on every call with the flag's value, so
            // they can be cleared here as well as shown.
            Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Tournament, is_event_battle_batch_flag);
            Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Guild, is_guild_batch_flag);
            Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Servant, is_deck_batch_flag);

            // ショップバッジ表示中に交換所の"!"を付けたらショップのバッチが消えて見えたので微補正
            if (is_shop_batch_flag)
            {
                // Shop and gacha badges are only ever switched on here; a false flag leaves
                // whatever badge the footer already shows.
                Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Shop, is_shop_batch_flag);
            }
            if (is_gacha_batch_flag)
            {
                Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Gacha, is_gacha_batch_flag);
            }
        }
    }
}
