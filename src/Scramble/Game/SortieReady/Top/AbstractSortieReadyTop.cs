/*
 * Makes the screen's game object active on Setup, but only when a non-null scene argument
 * dictionary is passed.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Scramble.Game.SortieReady.Top
{
    public class AbstractSortieReadyTop : MonoBehaviour
	{
		public virtual void Setup(Dictionary<string, object> sceneArg)
		{
			if (sceneArg == null)
			{
				return;
			}
			base.gameObject.SetActive(true);
		}
	}
}
