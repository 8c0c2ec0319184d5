/*
 * Static tuning values for the game: mana gain, spawn area ratios, tower range bias, lane width,
 * UI auto-hide and deselect times, background network timeout, matchmaking search parameters,
 * tutorial and beginner quest IDs, and buff heal interval. All of them are static readonly fields,
 * so they are read at run time. PhotonOrderType mirrors three OrderType members by value so that
 * orders can be sent and received as this enum.
 */
using UnityEngine;
using FFloat = PRIVAVO.Unity.FixedPoint.FFloat32;

namespace Scramble
{
  /// <summary>
  /// TOWER_RANGE_BIAS uses FFloat, the fixed-point type aliased above, while the other values are
  /// plain float, int or bool.
  /// </summary>
  public class GameDefines
  {
    /// <summary>
    /// クエスト勝利時にマナをリセットする
    /// </summary>
    public static readonly bool QUEST_MANA_ALWAYS_RESET = false;

    /// <summary>
    /// 出撃エリアの割合（通常）
    /// </summary>
    public static readonly float SPAWN_AREA_RATIO_DEFAULT = 0.417f;

    /// <summary>
    /// 出撃エリアの割合（砦）
    /// </summary>
    public static readonly float SPAWN_AREA_RATIO_FORT = 0.7f;

    /// <summary>
    /// 1秒ごとのマナ増加量
    /// </summary>
    public static readonly float MANA_PER_SEC = 0.357f;

    /// <summary> 塔の射程距離のバイアス </summary>
    public static readonly FFloat TOWER_RANGE_BIAS = new FFloat(0.2f);

    /// <summary>レーンの間の道の幅（半分）</summary>
    public static readonly float LANE_FAIRWAY_WIDTH = 0.2f;
    
    /// <summary> 自動攻撃範囲非表示までの時間 </summary>
    public static readonly float AUTO_HIDE_ATTACK_RANGE_TIME = 4.0f;

    /// <summary>自動選択解除までの時間</summary>
    public static readonly float AUTO_DESELECT_TIME = 7.0f;

    /// <summary>曲射攻撃のモーション開始位置</summary>
    public static readonly float CurveShotY = 2.0f;

    /// <summary> バックグラウンドでのフォーカスタイムアウト値 </summary>
    public static readonly float PHOTON_BACKGROUND_TIMEOUT_SEC = 15f;

    /// <summary>相性を取る範囲</summary>
    public static readonly int MATCHING_STRENGTH_RANGE = 5;
    /// <summary>自分の相性数値を上下する範囲</summary>
    public static readonly int MATCHING_STRENGTH_ADJUSTMENT_AREA = 5;
    /// <summary>相手の相性を調べるための数値の増減範囲</summary>
    public static readonly int MATCHING_FILTER_RANK_RANGE_ADJUSTMENT_AREA = 1;
    /// <summary>相手の相性を調べるための勝率パーセント</summary>
    public static readonly int MATCHING_FILTER_WINNING_PERCENTAGE = 30;
    /// <summary>自分の勝率パーセントを上げ下げする範囲</summary>
    public static readonly int MATCHING_WINNING_PERCENTAGE_ADJUSTMENT_AREA = 10;
    /// <summary>マッチング検索の間隔(秒)</summary>
    public static readonly int MATCHING_SEARCH_INTERVAL_SECOND = 1;
    /// <summary>ランダムに試行する回数</summary>
    public static readonly int MATCHING_TRIAL_COUNT = 3;
    
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int TUTORIAL_QUEST_ID_1 = 1001;
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int TUTORIAL_QUEST_ID_2 = 1002;
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int TUTORIAL_QUEST_ID_3 = 1003;

    /// <summary>チュートリアル用クエストID:敵前マナ除去</summary>
    public static readonly int BEGINNER_QUEST_ID_1 = 101010101;
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int BEGINNER_QUEST_ID_2 = 101010102;
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int BEGINNER_QUEST_ID_3 = 101010103;
    /// <summary>チュートリアル用クエストID</summary>
    public static readonly int BEGINNER_QUEST_ID_4 = 101010104;

    /// <summary>バフ回復間隔（ミリ秒）</summary>
    public static readonly int BUFF_HEAL_INTERVAL_MSEC = 1000;

    /// <summary>オーダーとして送受信する命令の種類 (OrderType と同じ値)</summary>
    public enum PhotonOrderType
    {
      /// <summary>
      /// Each member takes its value from the same-named OrderType member, so casting between the
      /// two enums keeps the meaning. A new member here needs a matching OrderType member.
      /// </summary>
      USE_CARD = Scramble.InGame.Order.OrderType.USE_CARD,
      SELECT_CARD = Scramble.InGame.Order.OrderType.SELECT_CARD,
      ANIM_EVENT_TRIGGER = Scramble.InGame.Order.OrderType.ANIM_EVENT_TRIGGER,
    }
  }
}
