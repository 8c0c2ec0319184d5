/*
 * Base for home submenus. Open switches the footer ticker to the area set in the inspector, and
 * Close switches it back to the home area. IsActive returns false unless a subclass overrides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TickerArea = TickerNameList.TickerArea;

public class Menu_HomeMenu_Child : MonoBehaviour
{
    [SerializeField]
    private TickerArea tickerArea;

    public virtual IEnumerator Setup()
    {
        yield return null;
    }

    public virtual IEnumerator Open()
    {
        SetTicker();
        yield return null;
    }

    public virtual IEnumerator Close()
    {
        Menu_Footer.Instance.SetTickerArea(TickerNameList.TickerArea.HOME);
        yield return null;
    }

    public virtual bool IsActive()
    {
        return false;
    }

    protected void SetTicker()
    {
        Menu_Footer.Instance.SetTickerArea(tickerArea);
    }
}
