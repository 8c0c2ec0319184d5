/*
 * Shows a player title as a nameplate button. SetTitle draws a sprite named by the title master
 * data, or falls back to plain text. Every Setup overload first clears all listeners and disables
 * the button. An overload may then add one callback, which receives TitleID at click time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Norberex.UI.Button;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;

public class UserTitlePlate : MonoBehaviour
{
	[SerializeField] private Button m_PlateButton = null;
	[SerializeField] private ScrambleImage m_PlateImage = null;
	[SerializeField] private Image m_SelectedImage = null;
	[SerializeField] private Text m_TitleText = null;

	public int TitleID { get; private set; }
	public bool isSelected { set { this.m_SelectedImage.gameObject.SetActive(value); } }
	public bool isGray { set { this.m_PlateImage.grayscaleMode = value; } }

	public int DbgTitleID = 10101;

	public void Setup(int titleID)
	{
		TitleID = titleID;
		SetTitle(titleID);
		RemoveButtonLitener();
	}
	public void Setup(int titleID, Action<int> cb)
	{
		Setup(titleID);
		if(cb != null)
		{
			SetButtonCallBack(cb);
		}
		else
		{
			RemoveButtonLitener();
		}
	}
	/// <summary>
	/// 称号をセットアップして、ボタンアクションを登録する。
	/// pushOpenTitleSetting=trueならば、押されたときに称号設定画面を開く
	/// </summary>
	/// <param name="titleID"></param>
	/// <param name="pushOpenTitleSetting"></param>
	public void Setup(int titleID, bool pushOpenTitleSetting)
	{
		Setup(titleID);
		if (pushOpenTitleSetting)
		{
			// The button opens the title setting dialog, which is handed SetTitle to redraw this
			// plate.
			SetButtonCallBack((i) =>
			{
				OpenTitleSetting(i);
			});
		}
	}
	public void SetButtonCallBack(Action<int> cb)
	{
		//送られてきた称号IDを使用して、称号情報を設定をする
		m_PlateButton.onClick.AddListener(() =>
		{
			// TitleID is read when the button is clicked, not when the listener is added.
			cb(TitleID);
		});
		// Requires a CBOScale component on the button.
		this.m_PlateButton.GetComponent<CBOScale>().OnScaleEnable = true;
		this.m_PlateButton.interactable = true;
	}
	public void RemoveButtonLitener()
	{
		m_PlateButton.onClick.RemoveAllListeners();
		this.m_PlateButton.GetComponent<CBOScale>().OnScaleEnable = false;
		this.m_PlateButton.interactable = false;
	}

	public void SetTitle(int titleID)
	{
		// Id 0 means no title: the placeholder text is set, and the image and the text's
		// visibility are left unchanged.
		if(titleID == 0)
		{
			m_TitleText.text = "未設定";
			return;
		}
		//マスターから称号情報を取得
		TitleMasterData titleMasterData = TitleMasterData.GetMaster(titleID);
		// An unknown id hides the text and keeps whatever sprite is already shown.
		if(titleMasterData == null)
		{
			this.m_TitleText.gameObject.SetActive(false);
			return;
		}

		// The sprite path is built from the master's image name. If the sprite is missing, the
		// title name is shown as text instead.
		Sprite nameplate = AssetManager.Instance.GetAsset("singleassets/" + titleMasterData.image_name, typeof(Sprite)) as Sprite;
		if(nameplate != null)
		{
			this.m_PlateImage.SetSprite(nameplate);
			this.m_TitleText.gameObject.SetActive(false);
		}
		else
		{
			//共通アセットバンドルにテクスチャが無い場合はテキスト表示
			this.m_TitleText.gameObject.SetActive(true);
			m_TitleText.text = titleMasterData.name;
		}
	}

	/// <summary>
	/// 設定画面を開く
	/// </summary>
	/// <param name="titleID"></param>
	void OpenTitleSetting(int titleID)
	{
		//称号設定ダイアログを開く
		ScrambleDialogUtil.ShowDialog_TitleSetting(SetTitle);
	}



	[ContextMenu("Test")]
	public void Test()
	{
		// This context menu helper draws DbgTitleID with the button disabled.
		this.Setup(DbgTitleID);
	}
}
