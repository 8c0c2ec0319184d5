/*
 * Drives the bs_mouth_a motion of a 3D model from voice volume. Each update reads the character's
 * scaled voice volume, then starts or stops the mouth motion through LordMotion, with a short
 * delay before stopping.
 */
using UnityEngine;

namespace Utage
{
	public class LipSynch3dModel : LipSynchBase
	{
		/// <summary>
		/// 現在の 3D モデル
		/// </summary>
		private Scramble.Game.Lord.LordMotion m_lordMotion;

		// 口パクのしきい値
		private const float LipMotionThresholdTime = 0.15f;

		// 口パク状態
		private bool m_lipMotionOn = false;

		// 状態が変化してからの経過時間
		private float m_stateTimer = 0;

		/// <summary>
		/// LipSync の値
		/// </summary>
		public float LipSyncVolume { get; set; }

		/// <summary>
		/// ボイスの音量に対する倍率
		/// </summary>
		[SerializeField]
		float m_scaleVoiceVolume = 1.0F;
		public float ScaleVoiceVolume
		{
			get { return m_scaleVoiceVolume; }
			set { m_scaleVoiceVolume = value; }
		}


		/// <summary>
		/// 口パク開始時に呼ばれる
		/// </summary>
		protected override void OnStartLipSync()
		{
			if (!m_lordMotion)
			{
				// Cached here so the update and stop handlers can use it.
				m_lordMotion = GetComponentInChildren<Scramble.Game.Lord.LordMotion>();
			}
		}

		/// <summary>
		/// 口パク更新時に呼ばれる
		/// </summary>
		protected override void OnUpdateLipSync()
		{
			// ボイスの音量を取得
			if (CheckVoiceLipSync())
			{
				LipSyncVolume = SoundManager.GetInstance().GetVoiceSamplesVolume(CharacterLabel) * ScaleVoiceVolume;
			}
			else
			{
				// 停止
				LipSyncVolume = -1;

                // The volume of -1 stays below the start threshold, so the state logic below also
                // switches off.
                m_lordMotion.StartMouthMotion("bs_mouth_a", false);
            }

			// 口パク
			m_stateTimer += Time.deltaTime;
			
			// ボリュームが一定以上でスタート！！
			if (LipSyncVolume >= 0.05f)
			{
				if (!m_lipMotionOn)
				{
					m_lipMotionOn = true;
					

					// 0.25 is already past the 0.15 threshold, so the mouth starts this frame.
					m_stateTimer = 0.25f;			// 開始の時は、待たずに口パク開始
				}
			}
			// 一定のボリュームより小さくなったのでストップ！！
			else
			{
				if (m_lipMotionOn)
				{
					m_lipMotionOn = false;

                    // Restarting the timer means the stop call goes out only after the volume
                    // stays below 0.05 for 0.15 s. A shorter dip is bridged when the volume comes
                    // back.
                    m_stateTimer = 0;
				}
			}

			// 指定の秒数が過ぎていたら口パク開始
			if (m_stateTimer >= LipMotionThresholdTime )
			{
				// スタートした途端にストップであれば止める
				if (m_lipMotionOn)
				{
                    m_lordMotion.StartMouthMotion("bs_mouth_a", true);
				}
				else
				{
                    m_lordMotion.StartMouthMotion("bs_mouth_a",false);
                }
			}
		}

		/// <summary>
		/// 口パク停止時に呼ばれる
		/// </summary>
		protected override void OnStopLipSync()
		{
			if (!m_lordMotion)
			{
				m_lordMotion = GetComponentInChildren<Scramble.Game.Lord.LordMotion>();
			}

			// 口を閉じる
			m_lordMotion.ResetMouth();
		}
	}
}
