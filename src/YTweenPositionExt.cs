using UnityEngine;

/// <summary>
/// Adds setters so code can change From, To, Duration and Delay; each one only assigns the
/// inherited member.
/// </summary>
public class YTweenPositionExt : YTweenPosition
{
    public YTweenPositionExt ()
    {
    }

    #region Update Inspector Value

    /// <summary>
    /// 인스펙터 From 값 U파 같 이아
    /// </summary>
    public void SetPositionFrom (Vector3 _vec)
    { From = _vec; }


    /// <summary>
    /// 인스펙터 To 값 U파 같 이아
    /// </summary>
    public void SetPositionTo (Vector3 _vec)
    { To = _vec; }

    /// <summary>
    /// 인스펙터 Duration 값 U파 같 이아
    /// </summary>
    public void SetDuration (float _dur)
    { Duration = _dur; }


    /// <summary>
    /// 인스펙터 Delay 값 U파 같 이아
    /// </summary>
    public void SetDelay (float _del)
    { Delay = _del; }

    #endregion
}
