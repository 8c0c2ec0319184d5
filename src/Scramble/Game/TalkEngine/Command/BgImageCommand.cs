/*
 * Script command "BgImage" stores an image name with an appear type and parameter, then asks the
 * background to show that image. The command completes when the background invokes OnFinish.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Data;	//Common
using Scramble.Game.TalkEngine.Common;	//Common
using Scramble.Game.TalkEngine.Display;	//Common
using Scramble.Game;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;
using Scramble.Game.LocalSetting;

namespace	Scramble.Game.TalkEngine.Command
{
	/// <summary>
	/// BG画像出現コマンド
	/// 背景画像を指定して表示する※※アスペクト比は未対応　通常背景用
	/// </summary>
	public class BgImageCommand : AbstractCommand
	{
		public const	string COMMAND_NAME = "BgImage";

		private string m_image;
		private string m_appearType;
		private string m_appearParam;

		public BgImageCommand() : base()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_image			= data.param1;
			m_appearType	= data.param2;
			m_appearParam	= data.param3;
		} 

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// OnFinish is passed as the completion callback instead of calling base.Execute, so
			// the script waits for the background appearance to finish.
			disp.bg.SetBgImage( res.GetImage(m_image), m_appearType, m_appearParam, OnFinish );
		}

	}
}
