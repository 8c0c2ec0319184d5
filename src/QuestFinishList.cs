using UnityEngine;
using Scramble.Lib.Api;

/// <summary>
/// An empty MonoBehaviour. Its lifecycle methods do nothing as written.
/// </summary>
public class QuestFinishList : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
