/*
 * Shows a row of image-quality buttons with one chosen and forwards the chosen number to a
 * callback. Button index i stands for quality i + 1, so SwitchButton gets false only for the
 * button whose number matches.
 */
using Scramble.Game.Common;
using System;
using UnityEngine;

public class MenuParts_ImageQuality : MonoBehaviour
{
    [SerializeField]
    private MenuParts_ButtonSwitch[] m_btns;

    private Action<int> m_callback;

    public void Setup(Action<int> callback, int defaultImageQuality)
    {
        m_callback = callback;
        for (int i = 0; i < m_btns.Length; i++)
        {
            // Example: defaultImageQuality 2 with three buttons passes true, false, true.
            m_btns[i].SwitchButton(i + 1 != defaultImageQuality);
        }
    }

    public void OnClickCallback(int btnNum)
    {
        for (int i = 0; i < m_btns.Length; i++)
        {
            m_btns[i].SwitchButton(i + 1 != btnNum);
        }
        // Setup must run first for the click to reach a callback; before that, only the button
        // states change.
        if (m_callback != null)
        {
            m_callback(btnNum);
        }
    }
}
