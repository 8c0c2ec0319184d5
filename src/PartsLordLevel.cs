/*
 * Shows a lord's level as plain text in its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsLordLevel : MonoBehaviour
{
	[SerializeField]
	Text m_level;
	
	public void Setup( int lordLevel )
	{
		this.m_level.text = lordLevel.ToString();
	}
}
