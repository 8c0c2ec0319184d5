/*
 * A Unity component whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class SceneRoot_GuildView_Chat_Header : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
