/*
 * Shows a status detail popup for one parameter node. The popup lines up vertically with the
 * tapped node and shows only the slot whose index matches that node's anchor index, with the
 * node's values copied in. It then fills the title and the status view from the same node.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_InfoStatusPopup : MonoBehaviour
{
    [SerializeField] private Text m_nameText = null;
    [SerializeField] private MenuParts_ServantParameterView m_StatusView = null;
    [SerializeField] private Button m_CloseButton = null;
    [SerializeField] MenuParts_ServantParameterNode[] m_Nodes = null;

    void Start()
    {
        m_CloseButton.onClick.AddListener(OnClose);
    }

    public void Open(MenuParts_ServantParameterNode originalNode, bool powerUp = false, int targetLevel = 0)
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));
        gameObject.SetActive(true);
        // Only y follows the node; x and z keep the popup's own position.
        transform.position = new Vector3(transform.position.x, originalNode.transform.position.y, transform.position.z);
        for(int i = 0; i < m_Nodes.Length; i++)
        {
            if (i == originalNode.m_NodeAnchorIndex)
            {
                m_Nodes[i].gameObject.SetActive(true);
                m_Nodes[i].CopyParameter(originalNode);
            }
            else
            {
                m_Nodes[i].gameObject.SetActive(false);
            }
        }
        m_nameText.text = originalNode.m_InfoTitle;
        // The level and power-up values passed here are read from the node itself.
        m_StatusView.SetParameter(
            originalNode.m_InfoDetailId,
            originalNode.ViewLevel,
            originalNode.TargetLevel,
            originalNode.PowerUpMode,
            true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void OnClose()
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.CANCEL));
        Close();
    }

}
