#region Usage
#endregion Usage

using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

#if !SCRAMBLE_RELEASE
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
	[Tooltip("指定したシーンが生成されるまで待つ")]
	public class Act_WaitScene : FsmStateAction
	{
		public string m_sceneName;
		public string m_findGameObject;
		public FsmEvent m_sendEvent;

		public override void Reset()
		{
			m_sceneName = string.Empty;
			m_sendEvent = null;
		}

		public override void OnEnter()
		{
			StartCoroutine(ContainsSceneIE());
		}
		public IEnumerator ContainsSceneIE()
		{
			while(!ContainsScene(m_sceneName))
			{
				yield return null;
			}

			while(UnityEngine.GameObject.Find(m_findGameObject) == null)
			{
				yield return new UnityEngine.WaitForEndOfFrame();
			}
			Finish();
			if(m_sendEvent != null)
			{
				Fsm.Event(m_sendEvent);
			}
		}
		private bool ContainsScene(string sceneName)
		{
			for(var i=0; i<SceneManager.sceneCount; i++)
			{
				if(SceneManager.GetSceneAt(i).name == sceneName)
				{
					return true;
				}
			}
			return false;
		}
	}
}
#endif
