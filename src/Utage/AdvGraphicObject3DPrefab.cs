/*
 * Shows a 3D model prefab. Init turns the holder 180 degrees about Y and adds a LipSynch3dModel.
 * Each drawn resource gets a LordMotion bound to its Animator and is given the layer's rotation.
 * Lip sync restarts from the graphic's or the command's lip sync data when Arg5 allows it. Effect
 * colors tint every child renderer's material, with alpha forced to 1.
 */
using UnityEngine;
using Scramble.Game.Lord;
using UtageExtensions;

namespace Utage
{
	/// <summary>
	/// 3Dモデルのキャラクター表示をするためのプレハブ
	/// </summary>
	[AddComponentMenu("Utage/ADV/Internal/GraphicObject/3DModel")]
	public class AdvGraphicObject3DPrefab : AdvGraphicObjectPrefabBase
	{
		public GameObject CurrentObject{ get { return this.currentObject; } }

		protected LipSynch3dModel LipSynch
		{
			get;
			set;
		}
		public bool IsLipSynch { get; set; }

		public override void Init(AdvGraphicObject parentObject)
		{
			base.Init(parentObject);
			this.transform.localEulerAngles = Vector3.up * 180f;
			LipSynch = this.gameObject.AddComponent<LipSynch3dModel>();
		}

		protected override void ChangeResourceOnDrawSub(AdvGraphicInfo grapic)
		{
			//CutinHandleがついてたらCutinHandleに任せて表示しない
			if (currentObject.transform.GetComponent<CutinHandle>() != null) return;


			LordMotion motion = currentObject.GetComponent<LordMotion>();
			// An existing LordMotion is reused, so redrawing the same object does not stack
			// components.
			if(!motion)
			{
				motion = currentObject.AddComponent<LordMotion>();
			}
			motion.animator = currentObject.GetComponent<Animator>();
			motion.Init();
			currentObject.transform.localEulerAngles = new Vector3(Layer.SettingData.RotX, Layer.SettingData.RotY, Layer.SettingData.RotZ);

			// An empty Arg5 cell counts as true, so lip sync stays on unless the column turns it
			// off.
			IsLipSynch = grapic.Command.ParseCellOptional<bool>(AdvColumnName.Arg5, true);
			if (LipSynch && IsLipSynch)
			{
				SetLipSynch(grapic.LipSynchData);
			}
		}
		internal override void SetCommandArg(AdvCommand command)
		{
			if (command is AdvCommandCharacterOn || command is AdvCommandCharacter)
			{
				IsLipSynch = command.ParseCellOptional<bool>(AdvColumnName.Arg5, true);
				// Any running lip sync is stopped first, so it stays stopped when Arg5 is false.
				LipSynch.Cancel();
				if(LipSynch && IsLipSynch)
				{
					if (command is AdvCommandCharacterOn)
					{
						var on = command as AdvCommandCharacterOn;
						AdvGraphicInfo info = on.CharacterInfo.Graphic.Main;
						SetLipSynch(info.LipSynchData);
					}
					
					if (command is AdvCommandCharacter)
					{
						var on = command as AdvCommandCharacter;
						AdvGraphicInfo info = on.CharacterInfo.Graphic.Main;
						SetLipSynch(info.LipSynchData);
					}
				}
			}
		}

		internal override void OnEffectColorsChange(AdvEffectColor color)
		{
			if (currentObject)
			{
				Color colorAlpha = color.MulColor;
				// Alpha is fixed at 1 so fades never make the model's materials transparent.
				colorAlpha.a = 1.0f;
				foreach (var item in currentObject.GetComponentsInChildren<Renderer>())
				{
					item.material.color = colorAlpha;
				}
			}
		}

		protected void SetLipSynch(AdvLipSynchData data)
		{
			LipSynch.Cancel();
			// Without data, the previous ScaleVoiceVolume is kept.
			if (data != null)
			{
				LipSynch.ScaleVoiceVolume = data .ScaleVoiceVolume;
			}
			LipSynch.Play();
		}
	}
}
