// Stands in for Utage's setting data (characters, textures, animations, sounds) and the graphic infos made from them.
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	public interface IAssetFileSettingData
	{
		StringGridRow RowData { get; }
	}

	public class AdvLipSynchData
	{
		public float ScaleVoiceVolume { get; set; } = 1f;
	}

	// One graphic file of a setting row, with its file type ("2D", "3DPrefab", ...).
	public class AdvGraphicInfo
	{
		public IAssetFileSettingData SettingData { get; private set; }
		public string FileType { get; private set; }
		public string FileName { get; private set; }
		public AdvLipSynchData LipSynchData { get; set; }

		// The command that last drew this graphic.
		public AdvCommand Command { get; internal set; }
	}

	public class AdvGraphicInfoList
	{
		public List<AdvGraphicInfo> InfoList { get; } = new List<AdvGraphicInfo>();
		public AdvGraphicInfo Main { get { return InfoList.Count > 0 ? InfoList[0] : null; } }
	}

	public class AdvCharacterSettingData : IAssetFileSettingData
	{
		public StringGridRow RowData { get; private set; }
		public string NameText { get; private set; }
		public Vector2 PixelXY { get; set; }
		public AdvGraphicInfoList Graphic { get; } = new AdvGraphicInfoList();
	}

	public class AdvSoundSettingData : IAssetFileSettingData
	{
		public StringGridRow RowData { get; private set; }
		public string FileName { get; private set; }
	}

	public class AdvAnimationData
	{
		public AnimationClip Clip { get; private set; }
	}

	public class AdvCharacterSetting
	{
		public Dictionary<string, AdvCharacterSettingData> DataTbl { get; } = new Dictionary<string, AdvCharacterSettingData>();

		public AdvCharacterSettingData GetCharacterData(string label)
		{
			AdvCharacterSettingData data;
			return DataTbl.TryGetValue(label, out data) ? data : null;
		}
	}

	public class AdvTextureSetting
	{
		public Dictionary<string, AdvGraphicInfoList> DataTbl { get; } = new Dictionary<string, AdvGraphicInfoList>();

		public AdvGraphicInfoList LabelToGraphic(string label)
		{
			AdvGraphicInfoList data;
			return DataTbl.TryGetValue(label, out data) ? data : null;
		}
	}

	public class AdvAnimationSetting
	{
		public Dictionary<string, AdvAnimationData> DataTbl { get; } = new Dictionary<string, AdvAnimationData>();

		public AdvAnimationData Find(string name)
		{
			AdvAnimationData data;
			return DataTbl.TryGetValue(name, out data) ? data : null;
		}
	}

	public class AdvSettingDataManager
	{
		public AdvCharacterSetting CharacterSetting { get; } = new AdvCharacterSetting();
		public AdvTextureSetting TextureSetting { get; } = new AdvTextureSetting();
		public AdvAnimationSetting AnimationSetting { get; } = new AdvAnimationSetting();
	}

	// The character a command names: label in Arg1, pattern in Arg2 ("Off" hides the character).
	public class AdvCharacterInfo
	{
		public string Label { get; private set; }
		public string Pattern { get; private set; }
		public string NameText { get; private set; }
		public bool IsHide { get; private set; }
		public AdvGraphicInfoList Graphic { get; private set; }

		public static AdvCharacterInfo Create(AdvCommand command, AdvSettingDataManager dataManager)
		{
			var info = new AdvCharacterInfo();
			info.Label = command.ParseCell<string>(AdvColumnName.Arg1);
			info.Pattern = command.ParseCellOptional(AdvColumnName.Arg2, string.Empty);
			info.IsHide = info.Pattern == "Off";
			AdvCharacterSettingData data = dataManager.CharacterSetting.GetCharacterData(info.Label);
			info.NameText = data == null ? info.Label : data.NameText;
			info.Graphic = (data == null || info.IsHide) ? null : data.Graphic;
			return info;
		}
	}
}
