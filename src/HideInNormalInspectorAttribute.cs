/*
 * Marker property attribute with no data, placed on PopupAnim fields.
 */
using UnityEngine;

public class HideInNormalInspectorAttribute : PropertyAttribute
{
    public HideInNormalInspectorAttribute()
    {
    }
}
