/*
 * Shows one user icon with an optional click action. Each Setup overload sets the icon ID, loads
 * the sprite named in the icon master and clears the button's listeners. The two-argument
 * overloads then attach either the given callback or one that opens a user's profile. isSelected
 * and isGray only drive the selection image and the grayscale mode.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserIcon : MonoBehaviour
{

	[SerializeField]
	private Button m_IconButton;

	[SerializeField]
	private ScrambleImage m_IconImage;

	[SerializeField]
	private Image m_SelectedImage;

	private int m_UserID;

	public int IconID { get; private set;}

	public int DbgIconID = 10101;

	public bool isSelected
	{
		set{ this.m_SelectedImage.gameObject.SetActive(value);}
	}

	public bool isGray 
	{
		set{ this.m_IconImage.grayscaleMode = value; }
	}

	public void Setup(int iconID)
	{
		this.IconID = iconID;
		this.SetIcon(this.IconID);
		// Clearing here means every overload starts with no listeners and the press-scale effect
		// off.
		this.RemoveButtonLitener() ;
	}

	public void Setup(int iconID, Action<int> cb)
	{
		this.Setup(iconID);
		if (cb != null)
		{
			this.SetButtonCallBack(cb);
		}
		else
		{
			this.RemoveButtonLitener();
		}
	}

	public void Setup(int iconID, int userID)
	{
		this.Setup(iconID);
		// A user ID of 0 leaves the button with no action.
		if (userID != 0)
		{
			this.SetButtonCallBack(i => this.OpenUserProfile(userID));
		}
	}

	public void SetButtonCallBack(Action<int> cb)
	{
		// Adds without removing, so a second call with no Setup in between leaves both callbacks
		// firing.
		this.m_IconButton.onClick.AddListener(() =>
		{
			cb(this.IconID);
		});
		this.m_IconButton.GetComponent<Norberex.UI.Button.CBOScale>().OnScaleEnable = true;
	}

	public void RemoveButtonLitener()
	{
		this.m_IconButton.onClick.RemoveAllListeners();
		this.m_IconButton.GetComponent<Norberex.UI.Button.CBOScale>().OnScaleEnable = false;
	}

	private void SetIcon( int iconID)
	{
		var masterData = Scramble.Game.Master.IconMasterData.GetMaster(iconID);

		if (masterData != null)
		{
			var sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAssetSprite("singleassets/" + masterData.image_name);
			this.m_IconImage.SetSprite(sprite, null);
		}
	}

	/// <summary>
	/// アイコンをタップしたらそのユーザーのプロフィールを表示
	/// </summary>
	private void OpenUserProfile(int userID)
	{
		RootUIManager.Instance.ShowUserPlayerProfile(userID);
	}

	[ContextMenu("Test")]
	public void Test()
	{
		this.Setup(this.DbgIconID);
	}
}
