/*
 * Pooled floating number for a mana value. SetStatusStartTween writes the value into both the
 * friend and enemy labels and sets up a position tween. It restarts both tweens and arms
 * OnFinishTween to return the object to the pool once. FriendMode or EnemyMode chooses which label
 * is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO.Unity;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	public class UseManaValuePopupView : MonoBehaviour 
	{
		[SerializeField]
		private Text m_valueTextFriend;
		[SerializeField]
		private Text m_valueTextEnemy;
		[SerializeField]
		private YTweenScale m_tweenScale;
		[SerializeField]
		private YTweenPosition m_tweenPos;
		[SerializeField]
		private Vector3 m_offset = new Vector3();
		[SerializeField]
		private Vector3 m_movementVector = new Vector3();

		private ObjectPoolManager m_objectPoolManager;
		
		/// <summary>
		/// Starts true, so OnFinishTween does nothing before the first SetStatusStartTween has
		/// supplied a pool manager.
		/// </summary>
		private bool m_destroy = true;

		public void SetStatusStartTween(int val, Vector3 pos, ObjectPoolManager poolMan)
		{
			m_objectPoolManager = poolMan;
			m_valueTextEnemy.text = val.ToString();
			m_valueTextFriend.text = val.ToString();

			// Example: pos (0,0,0) with offset (0,1,0) and movement (0,2,0) tweens from (0,1,0) to
			// (0,3,0).
			pos += m_offset;
			m_tweenPos.From = pos;
			m_tweenPos.To = pos + m_movementVector;
			m_tweenPos.ResetTween();
			m_tweenScale.ResetTween();
			
			m_destroy = false;
		}

		public void OnFinishTween()
		{
			if (!m_destroy)
			{
				m_objectPoolManager.DestroyObject( this.gameObject );
				m_destroy = true;
			}
		}

		public void FriendMode()
		{
			m_valueTextFriend.gameObject.SetActive( true );
			m_valueTextEnemy.gameObject.SetActive( false );
		}

		public void EnemyMode()
		{
			m_valueTextFriend.gameObject.SetActive( false );
			m_valueTextEnemy.gameObject.SetActive( true );
		}
	}
}
