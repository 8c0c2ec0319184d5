/*
 * List entry for a mimic battle choice: it shows the battle's name, rule and description, and
 * reports the battle when its toggle is switched on.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;

using Scramble.Game.Master;


public class MimicBattleListItem : MonoBehaviour {

	public RectTransform rectTransform;

	public Text txt_name;
	public Text txt_rule;
	public Text txt_description;

	public Toggle checkToggle;

	public Action<BattleMasterData> OnSelectListItem { get; set; }
	public BattleMasterData battleMasterData { get; private set; }

	public void InitListItem( BattleMasterData pListItemData , ToggleGroup pToggleGroup , Action<BattleMasterData> pOnSelectListItem )
	{
		battleMasterData = pListItemData;
		// Each text field goes through GetConvertString so line-break markers become real
		// newlines.
		txt_name.text = GetConvertString( battleMasterData.name );
		txt_rule.text = GetConvertString( battleMasterData.rule );
		txt_description.text = GetConvertString( battleMasterData.description );

		OnSelectListItem = pOnSelectListItem;

		checkToggle.group = pToggleGroup;
		// Joining the group keeps at most one entry in the list switched on.
		checkToggle.onValueChanged.AddListener( OnToggleValueChange );
	}
	
	private string GetConvertString( string orgString)
	{
		if ( string.IsNullOrEmpty( orgString ) ) { return string.Empty; }
		// Literal backslash-n pairs and <BR> tags in any case become newlines, so "A\\nB<br>C"
		// gives three lines. Null or empty input yields an empty string.
		string ret = orgString.Replace( "\\n", "\n" );
		ret = Regex.Replace( ret, "<BR>", "\n", RegexOptions.IgnoreCase );
		return ret;
	}

	private void OnToggleValueChange( bool value )
	{
		// Switching off is ignored, so only the newly selected entry reports.
		if ( value )
		{
			if ( OnSelectListItem != null )
			{
				OnSelectListItem( battleMasterData );
			}
		}
	}
}
