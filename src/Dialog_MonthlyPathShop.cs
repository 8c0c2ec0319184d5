using UnityEngine;

/// <summary>
/// Empty behaviour with no fields or logic.
/// </summary>
public class Dialog_MonthlyPathShop : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
