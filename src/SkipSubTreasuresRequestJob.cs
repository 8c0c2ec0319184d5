using UnityEngine;

/// <summary>
/// An empty MonoBehaviour that sends no request, despite the name.
/// </summary>
public class SkipSubTreasuresRequestJob : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
