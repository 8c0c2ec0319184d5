/*
 * Shifts the object's local position by a serialized offset on each call, so repeated calls add
 * up: calling twice moves it by twice the offset.
 */
using UnityEngine;

public class LordHomePositionAdjuster : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_AdjustPosition;

    public void AdjustPosition()
    {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x + m_AdjustPosition.x,
                                                   this.transform.localPosition.y + m_AdjustPosition.y,
                                                   this.transform.localPosition.z + m_AdjustPosition.z);
    }
}
