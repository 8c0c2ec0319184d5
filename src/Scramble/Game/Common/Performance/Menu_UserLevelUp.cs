/*
 * Plays the user rank-up screen. It shows the user's name, icon and old and new levels, then
 * counts camp and fort HP and attack from the previous level's master values up to the new ones.
 * Each group waits until its GameObject is active, and each value rolls over m_countTime seconds
 * with a looping sound. Two public sound methods handle the background music. One lowers BGM to
 * 15% of the user's setting at the start, and the other ramps it back over four seconds. Close
 * restores the full setting, stops the se group and destroys the screen.
 */
using UnityEngine;

using System.Collections;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.Master;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// ランクアップ演出のクラス
	/// </summary>
	public class Menu_UserLevelUp : MonoBehaviour {
	    [SerializeField]
	    private Text m_userNameText;            // ユーザー名表示テキスト

	    [SerializeField]
	    private Text m_userPrevLevelText;       // ユーザー前回レベル

	    [SerializeField]
	    private Text m_userLevelText;           // ユーザーレベル表示テキスト

	    [SerializeField]
	    private UserIcon m_userIcon;            // ユーザーアイコン

	    // キャンプ
	    [SerializeField]
	    private GameObject m_campObj;

	    [SerializeField]
	    private Text m_campHitPointText;        // ゲージ０時のキャンプHP

	    [SerializeField]
	    private Text m_campHitPointPlusText;    // ゲージご加算キャンプHP

	    [SerializeField]
	    private Text m_campDamageText;          // ゲージ０のキャンプ攻撃力

	    [SerializeField]
	    private Text m_campDamagePlusText;      // ゲージ分加算キャンプ攻撃力

	    // 拠点
	    [SerializeField]
	    private GameObject m_fortObj;

	    [SerializeField]
	    private Text m_fortHitPointText;        // ゲージ０の拠点HP

	    [SerializeField]
	    private Text m_fortHitPointPlusText;    // ゲージ分加算拠点HP

	    [SerializeField]
	    private Text m_fortDamageText;          // ゲージ０の拠点攻撃力

	    [SerializeField]
	    private Text m_fortDamegePlusText;      // ゲージ分加算拠点攻撃力
	    
	    [SerializeField]
	    private MenuParts_ButtonSwitch m_closeBtn;

	    /// <summary>
	    /// 数値が増えるのにかかる時間
	    /// </summary>
	    /// <remarks>ユーザーの選択からかかって欲しい</remarks>
	    [SerializeField]
	    private float m_countTime = 0.5f;

	    /// <summary>
	    /// セットアップ
	    /// </summary>
	    /// <param name="level">レベル</param>
	    /// <param name="prevLevel">前回レベル　prevRank!=0で。超えるとき0なら-1ランクで上げる</param>
	    public void Setup(int level, int prevLevel, System.Action closeCB)
	    {
		    // A prevLevel of 0 means none was given, so one level below is used; level 7 with
		    // prevLevel 0 shows 6 to 7.
		    prevLevel = prevLevel == 0 ? level - 1 : prevLevel;


		    UserExpMasterData prevData = UserExpMasterData.GetMasterByLevel(prevLevel);
	        UserExpMasterData nowData = UserExpMasterData.GetMasterByLevel(level);
	        // If either level has no master row, the callback runs and the screen is destroyed at
	        // once, with no animation or close button.
	        if (prevData == null || nowData == null) {
	            closeCB();
	            GameObject.DestroyImmediate(gameObject);
	            return;
	        }

		    SetUser(level, prevLevel);
		    StartCoroutine(StartAnim(prevData, nowData));
		    m_closeBtn.SetOnListener(() =>
		    {
			    Close(closeCB);
		    });

            // アプリ解析：レベルアップイベント
            if (level <= 5)
            {
                // Events are sent only when the new level is at most 5, one per level crossed:
                // going from 2 to 4 sends 3 and 4.
                for (int i = prevLevel + 1; i <= level; i++)
                {
                    MetapsAnalyticsScript.TrackEvent("player_level", i.ToString());
                }
            }
        }

        // 演出を閉じる
        private void Close(System.Action closeCB)
        {
            SoundSystem sound = SoundSystem.instance;
            OptionSettings.StrageSaveDataOption optionData = OptionSettings.Data;
            // Restores the BGM group to the user's full setting on a 0 to 100 scale; a setting
            // equal to MAX_VOLUME_POINT gives 100 and half of it gives 50.
            int volume = (int)(optionData.m_volumeBgm * 100 / (float)OptionSettings.StrageSaveDataOption.MAX_VOLUME_POINT);
            sound.SetGroupVolume("bgm", volume);
            sound.StopGroup("se");
            // The cancel sound is played after the se group is stopped, so that stop does not cut
            // it off.
            sound.Play(SoundNameList.GetResource(SoundNameList.SE.CANCEL));
            // The screen is destroyed before the callback runs.
            GameObject.DestroyImmediate(this.gameObject);
            closeCB?.Invoke();
        }

		// ユーザー情報設定
		private void SetUser(int level, int prevLevel){

			UserData user = UserData.GetData();
			// Rich text is off so markup in the user's name is shown as typed.
			m_userNameText.supportRichText = false;
			m_userNameText.text = user.name;
			m_userPrevLevelText.text = prevLevel.ToString();
			m_userLevelText.text = level.ToString();
			m_userIcon.Setup(user.icon_id);
		}

		// データ設定
		private void SetParam(UserExpMasterData prevData, UserExpMasterData nowData){
			m_campHitPointText.text = prevData.home_hp.ToString();
			// Plus texts show the gain; home_hp going from 1000 to 1100 shows 1000 and +100 before
			// the roll starts.
			m_campHitPointPlusText.text = "+" + (nowData.home_hp - prevData.home_hp);
			m_campDamageText.text = prevData.home_attack.ToString();
			m_campDamagePlusText.text = "+" + (nowData.home_attack - prevData.home_attack);
			m_fortHitPointText.text = prevData.fort_hp.ToString();
			m_fortHitPointPlusText.text = "+" + (nowData.fort_hp - prevData.fort_hp);
			m_fortDamageText.text = prevData.fort_attack.ToString();
			m_fortDamegePlusText.text = "+" + (nowData.fort_attack - prevData.fort_attack);
		}

		// アニメーション
		private IEnumerator StartAnim(UserExpMasterData prevData, UserExpMasterData nowData){

			SetParam(prevData, nowData);

			// キャンプ用演出を開始
			while (!m_campObj.GetActive())
			{
				// Polls each frame until the camp object is active. The fort rolls start only
				// after the camp rolls have started and the fort object is active.
				yield return null;
			}
			// HP and attack roll in parallel as separate coroutines.
			StartCoroutine(RollText(m_campHitPointText, m_campHitPointPlusText, prevData.home_hp, nowData.home_hp));
			StartCoroutine(RollText(m_campDamageText, m_campDamagePlusText, prevData.home_attack, nowData.home_attack));

			// 拠点用演出を開始
			while (!m_fortObj.GetActive())
			{
				yield return null;
			}

			StartCoroutine(RollText(m_fortHitPointText, m_fortHitPointPlusText, prevData.fort_hp, nowData.fort_hp));
			StartCoroutine(RollText(m_fortDamageText, m_fortDamegePlusText, prevData.fort_attack, nowData.fort_attack));
		}

		// 数値のロール
		private IEnumerator RollText(Text valueText, Text plusText, int prevValue, int nowValue){
			// 時間経過の補間率
			float t = 0;

			// 増加分を前もって計算しておく
			int plusValue = nowValue - prevValue;

			// 初期値を設定
			valueText.text = prevValue.ToString();
			plusText.text = "+" + plusValue;


			// The starting values stay on screen for 0.6 s before counting.
			yield return new WaitForSeconds(0.6f);

            // SE追加 
	        SoundResource pointRes = SoundNameList.GetResource(SoundNameList.SE.LEVEL_UP_USER_POINT);
	        // The sound loops until the Stop call after the loop, so it lasts exactly as long as
	        // the roll.
	        pointRes.isLoop = true;
            SoundSystem.instance.Play(pointRes);

            while (t < 1)
			{
				// With m_countTime 0.5 at 60 fps, t grows about 0.033 per frame and reaches 1
				// after about 30 frames. Clamping t at 1 makes the last frame show the exact new
				// value.
				t += Time.deltaTime / m_countTime;
				if (1 < t)
				{
					t = 1;
				}

				// メイン数値処理
				int value = (int)Mathf.Lerp(prevValue, nowValue, t);
				valueText.text = value.ToString();

				// プラス数値処理
				int plus = (int)Mathf.Lerp(plusValue, 0, t);
				plusText.text = "+" + plus;
				// The plus text counts down as the main value counts up and is hidden once its
				// truncated value reaches 0; a gain of 100 at t = 0.995 gives (int)0.5 = 0.
				if (plus == 0)
				{
					plusText.gameObject.SetActive(false);
				}

				yield return null;
			}
            SoundSystem.instance.Stop(pointRes);

			valueText.text = nowValue.ToString();
			// The value text must carry a YTweenPosition component, whose tween is reset once
			// counting ends.
			YTweenPosition tween = valueText.GetComponent<YTweenPosition>();
			tween.ResetTween();
		}

        /// <summary>
        /// レベルアップ演出の祭に流す音
        /// </summary>
        public void PlayLevelUpStartSe()
	    {
		    OptionSettings.StrageSaveDataOption optionData = OptionSettings.Data;
            // 音量を少し下げる
	        float coefficient = 0.15f;
	        // Lowers BGM to 15% of the user's setting; a setting equal to MAX_VOLUME_POINT gives
	        // (int)(100 * 0.15) = 15.
	        int volume = (int)(optionData.m_volumeBgm * 100 * coefficient / (float)OptionSettings.StrageSaveDataOption.MAX_VOLUME_POINT);

            SoundSystem sound = SoundSystem.instance;
            sound.SetGroupVolume("bgm", volume);

            SoundResource res = SoundNameList.GetResource(SoundNameList.SE.LEVEL_UP_USER_START);
	        sound.Play(res);
	    }

	    /// <summary>
	    /// レベルアップ演出で終盤に流す音
	    /// </summary>
	    public IEnumerator PlayLevelUpSe()
	    {
	        SoundSystem sound = SoundSystem.instance;
	        SoundResource seRes = SoundNameList.GetResource(SoundNameList.SE.LEVEL_UP_USER);
	        sound.Play(seRes);

	        OptionSettings.StrageSaveDataOption optionData = OptionSettings.Data;

	        float time = 4.0f;

            // 最大まで戻す
            float nowCoefficient = 0.15f;
            float nowTime = 0.0f;
	        int nowVolume = (int)(optionData.m_volumeBgm * 100 * nowCoefficient / (float)OptionSettings.StrageSaveDataOption.MAX_VOLUME_POINT);
            // The ramp starts from the same lowered volume that PlayLevelUpStartSe sets.
            sound.SetGroupVolume("bgm", nowVolume);

            // Over 4 s the coefficient moves from 0.15 to 1. For a full setting the volume is 57
            // after 2 s, since Lerp gives 0.575, and 100 at the end.
            while (nowTime < 1.0f)
	        {
                nowTime += Time.deltaTime / time;
                // Mathf.Lerp clamps nowTime at 1, so the last step sets exactly the user's full
                // volume.
                nowCoefficient = Mathf.Lerp(0.15f, 1.0f, nowTime);
                nowVolume = (int)(optionData.m_volumeBgm * 100 * nowCoefficient / (float)OptionSettings.StrageSaveDataOption.MAX_VOLUME_POINT);
                sound.SetGroupVolume("bgm", nowVolume);
                yield return null;
	        }
        }
    }
}
