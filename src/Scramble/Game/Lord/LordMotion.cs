/*
 * Wraps an Animator for a lord model. Face, mouth and body motions are animator bool parameters
 * named after the motion. The name last switched on is remembered so it can be switched off when
 * the next one arrives. Update counts frames down to a blink trigger that is re-armed at a random
 * interval, and StockFaceMotion and RevertFaceMotion save and restore the remembered expression.
 * The animator property must be assigned before any of these run.
 */
using UnityEngine;

namespace Scramble.Game.Lord
{
	public class LordMotion : MonoBehaviour
	{
		private int m_blinkCount;
		private string m_faceMotion;
		private string m_faceMotionStockState;
		private string m_bodyMotion;
		private string m_mouthMotion;
		
		public Animator animator { get; set; }
		/// <summary>
		/// Averages 300 frames scaled by a random 0.8 to 1.2, so each interval falls between 240
		/// and 360 frames.
		/// </summary>
		private static int BLINK_FRAME { get { return (int)(BLINK_FRAME_AVERAGE * UnityEngine.Random.Range (0.8f, 1.2f)); } }
		public string faceMotion { get { return this.m_faceMotion; } }
		public string bodyMotion { get { return this.m_bodyMotion; } }
		public string mouthMotion { get { return this.m_mouthMotion; } }
		// --------------------------------------------------------------------------------
		// Public Method..

		public void Init()
		{
			// Arms the blink countdown; Update fires the trigger only when the count reaches
			// exactly zero.
			this.m_blinkCount = BLINK_FRAME;
			this.m_faceMotion = null;
			this.m_bodyMotion = null;
		}
		public void StartFaceMotion(string motionName)
		{
			// 待機モーションを表情リセットに
			if (motionName == "exp_idle")
			{
				// ResetFacial clears the expression bools, and m_faceMotion is cleared too so a
				// later request for the same name is shown again.
				this.ResetFacial();
				if (!string.IsNullOrEmpty (this.m_faceMotion))
				{
					this.animator.SetBool (this.m_faceMotion, false);
				}
				this.m_faceMotion = null;
				return;
			}

			// bs_wink_allが来ても、眼を閉じるだけにする対応.
			if (motionName == "bs_wink_all")
			{
				motionName = "eye_close";
			}

			// モーションが同じ場合は何もしない.
			if (this.m_faceMotion == motionName)
			{
				return;
			}
			// 既に有効なモーションで来た場合は以前のモーションをアクティブなままスルーする.
			if( this.animator.GetBool( motionName ) )
			{
				// When eye_close is already on but is not the remembered motion, it is switched
				// off and becomes the remembered name. Any other motion that is already on is left
				// alone, and the remembered name is kept.
				if( motionName == "eye_close" )
				{
					this.animator.SetBool( motionName, false );
					this.m_faceMotion = motionName;
				}
				return;
			}

			// Only one expression bool stays on: the previous one is cleared before the new one is
			// set. For example, exp_joy followed by exp_sad leaves exp_joy false and exp_sad true,
			// and remembers exp_sad.
			if (!string.IsNullOrEmpty (this.m_faceMotion))
			{
				this.animator.SetBool (this.m_faceMotion, false);
			}

			if (!string.IsNullOrEmpty (motionName))
			{
				this.animator.SetBool (motionName, true);
			}
			
			this.m_faceMotion = motionName;
		}

		/// <summary>
		/// 一時的に表情を保持する為の変数にセット.
		/// </summary>
		public void StockFaceMotion()
		{
			this.m_faceMotionStockState = this.m_faceMotion;
		}

		/// <summary>
		/// 一時的に保持した表情に変更してリセット.
		/// </summary>
		public void RevertFaceMotion()
		{
			// Goes through StartFaceMotion, so the exp_idle, same-name and already-on rules also
			// apply to the restored expression.
			this.StartFaceMotion( this.m_faceMotionStockState );
		}

		public void StartMouthMotion(string motionName, bool isMotion = true)
		{
			if( isMotion == false )
			{
				// Switching off leaves m_mouthMotion unchanged, so mouthMotion still reports the
				// last name switched on.
				this.animator.SetBool( motionName, false );
				return;
			}

			if (!string.IsNullOrEmpty (motionName))
			{
				this.animator.SetBool (motionName, true);
			}
			
			this.m_mouthMotion = motionName;
		}
		
		public void StartBodyMotion(string motionName)
		{
			if (!string.IsNullOrEmpty (this.m_bodyMotion))
			{
				this.animator.SetBool (this.m_bodyMotion, false);
			}
			// idle is set on every body change, alongside the new motion.
			this.animator.SetBool ("idle", true);
			
			if (!string.IsNullOrEmpty (motionName))
			{
				this.animator.SetBool (motionName, true);
			}
			
			this.m_bodyMotion = motionName;
		}

		/// <summary>
		/// モーションID管理のステートに直接セットする
		/// </summary>
		/// <param name="motionName"></param>
		public void SetBodyMotionState( string motionName )
		{
			if (!string.IsNullOrEmpty (this.m_bodyMotion))
			{
				this.animator.SetBool (this.m_bodyMotion, false);
			}
			
			this.animator.SetBool ("idle", false);
			if (!string.IsNullOrEmpty (motionName))
			{
				// Plays the state directly instead of through a bool, and m_bodyMotion is left
				// empty so the next body change has no bool to clear.
				this.animator.Play( motionName );
			}
			this.m_bodyMotion = string.Empty;
		}

		public void SetEnabledBlandShake( string blandName, bool value)
		{
			this.animator.SetBool( blandName, value );
		}
		
		/// <summary>
		/// 口を動かす
		/// </summary>
		/// <param name="value"></param>
		public void MoveMouth( bool value )
		{
			this.animator.SetBool( "bs_mouth_a", value );
		}
		
		public void Idle()
		{
			this.ResetMotion();
			this.animator.SetBool ("idle", true);
		}

		public void ResetMotion()
		{
			this.animator.SetBool ("idle", true);
		}
		
		public void ResetFacial()
		{
			this.animator.SetBool ("exp_sad", false);
			this.animator.SetBool ("exp_ang", false);
			this.animator.SetBool ("exp_joy", false);
			this.animator.SetBool ("exp_wow", false);
			this.animator.SetBool ("exp_laugh", false);
			this.animator.SetBool ("eye_close", false);
		}
		
		public void ResetMouth()
		{
			this.animator.SetBool ("bs_mouth_a", false);
		}

		// --------------------------------------------------------------------------------
		// Unity call..
		
		private void Update()
		{
			this.m_blinkCount--;
			if( this.m_blinkCount == 0 )
			{
				this.animator.SetTrigger( "bs_blink" );
				this.m_blinkCount = BLINK_FRAME;
			}
		}
		
		private const int BLINK_FRAME_AVERAGE = 300;
		
	}
	
}
