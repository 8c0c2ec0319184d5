/*
 * Holds a private Show method that activates this icon's game object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class ManaBonusIconView : MonoBehaviour
    {
        private void Show()
        {
            this.gameObject.SetActive( true );
        }
    }
}
