using UnityEngine;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
[Il2CppSetOption(Option.NullChecks, false)]
public class CutinPath
{
    // カットイン再生用のムービーパス
    static string ingameCutinPath = "Ingame/cutin/";       
    static string ingameProductionPath = "Ingame/production/";       
	/// <summary>
	/// Every movie path ends in this extension. Changing it renames every file these getters look
	/// up.
	/// </summary>
	static string extension = ".usm";

    /// <summary>
    /// ロードスペルパス取得
    /// </summary>
    /// <param name="lordId">公主ID</param>
    /// <returns></returns>
	public static string GetLordSpellCutinPath(string lordId){
		return ingameCutinPath + lordId + "_loadspell" + extension;
	}
    /// <summary>
    /// スタンプ怒りパスの取得
    /// </summary>
    /// <param name="lordId">公主ID</param>
    /// <returns></returns>
    public static string GetStampAngryCutinPath(string lordId) {
        return ingameCutinPath + lordId + "_stamp_angry" + extension;
    }
    /// <summary>
    /// スタンプ悲しみパスの取得
    /// </summary>
    /// <param name="lordId">公主ID</param>
    /// <returns></returns>
    public static string GetStampSadCutinPath(string lordId) {
        return ingameCutinPath + lordId + "_stamp_sad" + extension;
    }
    /// <summary>
    /// スタンプ笑いパスの取得
    /// </summary>
    /// <param name="lordId">公主ID</param>
    /// <returns></returns>
    public static string GetStampLaughCutinPath(string lordId) {
        return ingameCutinPath + lordId + "_stamp_laugh" + extension;
    }
    /// <summary>
    /// フィニッシュ時のムービーループ再生後のパス(公主&召喚獣)
    /// </summary>
	public static string GetFinishMoviePath(string finishMovie) {
		return ingameCutinPath + finishMovie + extension;
	}
    /// <summary>
    /// 召喚獣カットインパス
    /// </summary>
    /// <param name="characterId">キャラクターID</param>
    /// <param name="friend">味方かどうか</param>
    /// <returns></returns>
	public static string GetServantCutinPath(int characterId, bool friend){
		// A character id of 0 gets no servant cut-in, so null is returned instead of a path that
		// names id 0.
		if(characterId == 0){
			return null;
		}
		int handle = characterId;
		// The side suffix is "enemy" unless friend is true. The servant, card background and frame
		// getters share this rule.
		string player = "enemy";
		if(friend){
			player = "player";
		}
        return ingameCutinPath  + "sv_" + handle + "_cutin_" + player + extension;
	}
    /// <summary>
    /// 開始時のカットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetStartCutinPath() {
        // This and the other "prd_" getters build paths under the production folder, not the
        // cut-in folder.
        return ingameProductionPath + "prd_countstart" + extension;
	}
    /// <summary>
    /// リザルトの勝利パス
    /// </summary>
    /// <returns></returns>
	public static string GetResultWinCutinPath() {
        return ingameProductionPath + "prd_conclusion_win" + extension;
	}
    /// <summary>
    /// リザルトの敗北パス
    /// </summary>
    /// <returns></returns>
	public static string GetResultLoseCutinPath() {
        return ingameProductionPath + "prd_conclusion_lose" + extension;
	}
    /// <summary>
    /// リザルトの引き分けパス
    /// </summary>
    /// <returns></returns>
	public static string GetResultDrawCutinPath() {
        return ingameProductionPath + "prd_conclusion_draw" + extension;
	}
    /// <summary>
    /// プレイヤーのキャンプ崩壊パス
    /// </summary>
    /// <returns></returns>
	public static string GetPlayerCampBrokenCutinPath() {
        return ingameProductionPath + "prd_castle_capture_player" + extension;
	}
    /// <summary>
    /// ボス撃破のパス
    /// </summary>
    /// <returns></returns>
	public static string GetBossDestroyCutinPath() {
        return ingameProductionPath + "prd_bossdefeat" + extension;
	}
    /// <summary>
    /// 敵キャンプ崩壊のパス
    /// </summary>
    /// <returns></returns>
	public static string GetEnemyCampBrokenCutinPath() {
        return ingameProductionPath + "prd_castle_capture_enemy" + extension;
	}
    /// <summary>
    /// 一人プレイ時のサドンデス時のパス
    /// </summary>
    /// <returns></returns>
	public static string GetSuddenDeathSingleCutinPath() {
        return ingameProductionPath + "prd_extension_single" + extension;
	}
    /// <summary>
    /// 対戦でのサドンデス時のパス
    /// </summary>
    /// <returns></returns>
	public static string GetSuddenDeathVSCutinPath() {
        return ingameProductionPath + "prd_extension_vs" + extension;
	}
    /// <summary>
    /// 塔破壊時の味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStartBGFriendCutinPath()
	{
        // The mana tower getters combine start or stop, player or enemy, and an optional "_ui"
        // suffix. The UI and background movies are separate files.
        return ingameCutinPath + "manatower_start_player" + extension;
	}
    /// <summary>
    /// 塔破壊時の敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStartBGEnemyCutinPath()
	{
        return ingameCutinPath + "manatower_start_enemy" + extension;
	}
    /// <summary>
    /// 塔破壊成功時の味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStopBGFriendCutinPath()
	{
        return ingameCutinPath + "manatower_stop_player" + extension;
	}
    /// <summary>
    /// 塔破壊成功時の敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStopBGEnemyCutinPath()
	{
        return ingameCutinPath + "manatower_stop_enemy" + extension;
	}
    /// <summary>
    /// 塔破壊時のUI味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStartUIFriendCutinPath()
	{
        return ingameCutinPath + "manatower_start_player_ui" + extension;
	}
    /// <summary>
    /// 塔破壊時のUI敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStartUIEnemyCutinPath()
	{
        return ingameCutinPath + "manatower_start_enemy_ui" + extension;
	}
    /// <summary>
    /// 塔破壊成功時のUI味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStopUIFriendCutinPath()
	{
        return ingameCutinPath + "manatower_stop_player_ui" + extension;
	}
    /// <summary>
    /// 塔破壊成功時のUI敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTowerStopUIEnemyCutinPath()
	{
        return ingameCutinPath + "manatower_stop_enemy_ui" + extension;
	}
    /// <summary>
    /// 本拠地破壊時の味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetCenterFortBGFriendCutinPath()
	{
        // The center fort files end in "_p" and "_e", not the "player" and "enemy" words used
        // elsewhere.
        return ingameProductionPath + "prd_fortcrash_p" + extension;
	}
    /// <summary>
    /// 本拠地破壊時の敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetCenterFortBGEnemyCutinPath()
	{
        return ingameProductionPath + "prd_fortcrash_e" + extension;
	}
    /// <summary>
    /// 決戦場破壊時の味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetFortBGFriendCutinPath()
	{
        return ingameCutinPath + "fort_destroy_player" + extension;
	}
    /// <summary>
    /// 決戦場破壊時の敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetFortBGEnemyCutinPath()
	{
        return ingameCutinPath + "fort_destroy_enemy" + extension;
	}
    /// <summary>
    /// 決戦場破壊時のUI味方カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetFortUIFriendCutinPath()
	{
        return ingameCutinPath + "fort_destroy_player_ui" + extension;
	}
    /// <summary>
    /// 決戦場破壊時のUI敵カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetFortUIEnemyCutinPath()
	{
        return ingameCutinPath + "fort_destroy_enemy_ui" + extension;
	}
    /// <summary>
    /// 決戦場到達時味方成功のパス
    /// </summary>
    /// <returns></returns>
    public static string GetSuddenDethPrdFrontPlayerPath() {
        return ingameProductionPath + "prd_fort_capture_player" + extension;
    }
    /// <summary>
    /// 決戦場到達時敵成功のパス
    /// </summary>
    /// <returns></returns>
    public static string GetSuddenDethPrdFrontEnemyPath() {
        return ingameProductionPath + "prd_fort_capture_enemy" + extension;
    }
    /// <summary>
    /// マナボーナスカットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetManaBonusCutinPath() {
        // The bonus movie adds "_001" to the same base name as the friend boost movie, so the two
        // files are distinct.
        return ingameProductionPath + "prd_manaboost_001" + extension;
	}
    /// <summary>
    /// マナブーストカットイン味方パス
    /// </summary>
    /// <returns></returns>
    public static string GetManaBoostFriendCutinPath() {
        return ingameProductionPath + "prd_manaboost" + extension;
    }
    /// <summary>
    /// マナブーストカットイン敵パス
    /// </summary>
    /// <returns></returns>
    public static string GetManaBoostEnemyCutinPath() {
        return ingameProductionPath + "prd_manaboost_enemy" + extension;
    }
    /// <summary>
    /// カウントダウンカットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetCountDownCutinPath() {
        return ingameProductionPath + "prd_countdown_001" + extension;
	}
    /// <summary>
    /// 時間終了カットインパス
    /// </summary>
    /// <returns></returns>
	public static string GetTimeUpCutinPath() {
        return ingameProductionPath + "prd_timeup" + extension;
	}
    /// <summary>
    /// ライブ中のカットイン時のボーパスの取得
    /// </summary>
    /// <param name="friend">味方かどうか</param>
    /// <param name="rarityUR">このキャラのレアリティがURかどうか</param>
    /// <returns></returns>
	public static string GetCardBGPath(bool friend, bool rarityUR) {
		string player = "enemy";
		if(friend){
			player = "player";
		}
		string rarity = "S";
		if(rarityUR){
			rarity = "U";
		}
		return ingameCutinPath + "cutin_BG_" + player + "_" + rarity + extension;
	}
    /// <summary>
    /// 枠パスを取得
    /// </summary>
    /// <param name="friend"></param>
    /// <returns></returns>
	public static string GetFrameCutinPath(bool friend) {
		string player = "enemy";
		if(friend){
			player = "player";
		}
		return ingameCutinPath + "cutinframe_" + player + extension;
	}

	/// <summary>
	/// タワー誕生時の枠パスを取得
	/// </summary>
	/// <param name="friend"></param>
	/// <returns></returns>
	public static string GetTowerFrameCutinPath(bool friend) {
		string player = "enemy";
		if(friend){
			player = "player";
		}
		return ingameCutinPath + "cutinframe_" + player + "_3sec" + extension;
	}
    /// <summary>
    /// Waveスタート時のパスの取得
    /// </summary>
    /// <returns></returns>
	public static string GetWaveStartCutinPath(){
		return ingameProductionPath + "prd_wave" + extension;
	}
    /// <summary>
    /// ボスwaveスタート時のパスの取得
    /// </summary>
    /// <returns></returns>
	public static string GetBossWaveStartCutinPath(){
		return ingameProductionPath + "prd_bosswave" + extension;
	}
    /// <summary>
    /// 最終Waveスタート時のパスの取得
    /// </summary>
    /// <returns></returns>
    public static string GetFinalWaveStartCutinPath() {
        return ingameProductionPath + "prd_finalwave" + extension;
    }
    /// <summary>
    /// WaveClear時のパスの取得
    /// </summary>
    /// <returns></returns>
	public static string GetWaveClearCutinPath(){
		return ingameProductionPath + "prd_waveclear" + extension;
	}
    /// <summary>
    /// クイックドローのカットイン
    /// </summary>
    /// <returns></returns>
    public static string GetUSQuickDriveCutinPath() {
        // These file names start with capitals, unlike the other production files. Keep the case
        // exactly when renaming assets.
        return ingameProductionPath + "US_QuickDrive_Hud" + extension;
    }
    /// <summary>
    /// 全家（魂の護符）のカットイン
    /// </summary>
    /// <returns></returns>
    public static string GetUSCureAllCutinPath() {
        return ingameProductionPath + "US_CureAll_Hud" + extension;
    }
}
}
