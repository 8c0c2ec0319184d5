/*
 * Forwards an integer animation event number to the InGameController component on the scene object
 * named InGameController. The component is found once and cached; Start runs that lookup early so
 * later events reuse the cached reference.
 */
using UnityEngine;
using Scramble.InGame.Controller;

public class InGameAnimEventOrderSender : MonoBehaviour
{
    //--------------------------------------
    //. public method
    //--------------------------------------

    //--------------------------------------
    //. private property
    //--------------------------------------
    private InGameController m_ingame = null;

    //--------------------------------------
    //. protected method
    //--------------------------------------
    private void Start()
    {
        GetInGameController();
    }

    //--------------------------------------
    //. private method
    //--------------------------------------
    private void SendAnimEvent(int no)
    {
        var ingame = GetInGameController();

        ingame.SendAnimEventOrder(no);
    }


    private InGameController GetInGameController()
    {
        // The name search runs only while nothing is cached. If no object of that name exists, obj
        // is null and GetComponent throws.
        if (m_ingame == null)
        {
            var obj = GameObject.Find("InGameController");
            m_ingame = obj.GetComponent<InGameController>();
        }
        return m_ingame;
    }

}
