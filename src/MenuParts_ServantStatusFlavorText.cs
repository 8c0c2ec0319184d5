/*
 * Shows a card's flavor text on the status screen; Setup looks the text up from the card master
 * and writes it into the flavor label.
 */
using PRIVAVO;
using Scramble.Game.Master;
using Scramble.Game.Servant.UI;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;

public class MenuParts_ServantStatusFlavorText : MonoBehaviour
{
    [SerializeField]
    private Text m_flavorText;

    [SerializeField]
    private Text m_illustratorText;

    [SerializeField]
    private Text m_cvText;

    /// <summary>
    /// セットアップします。
    /// </summary>
    /// <param name="masterData"></param>
    public void Setup(CardMasterData masterData)
    {
        // Whatever the master lookup returns is assigned to the label unchanged.
        string flavorText = masterData.GetFlavorTextMaster();

        m_flavorText.text = flavorText;
    }

    public void CloseFlavorText()
    {
    }
}
