/*
 * Scenario command that plays a body motion, named by Arg2, on the LordMotion inside the 3D prefab
 * of the character layer named by Arg1.
 */
using Scramble.Game.Lord;

namespace Utage
{
	/// <summary>
	/// [motion] モーション変更
	/// </summary>
	public class AdvCommandMotion : AdvCommand
	{
		string m_name;
		string m_motionKey;

		public AdvCommandMotion(StringGridRow row)
			: base(row)
		{
			// オブジェクト名
			this.m_name = ParseCellOptional<string>(AdvColumnName.Arg1, string.Empty);
			// モーションキー名
			this.m_motionKey = ParseCellOptional<string>(AdvColumnName.Arg2, string.Empty);
		}

		public override void DoCommand(AdvEngine engine)
		{
			AdvGraphicGroup commands = engine.GraphicManager.CharacterManager;

			// The named layer must exist and hold a 3D prefab with a LordMotion, since each lookup
			// result is used directly. An empty name is not skipped here as it is in the face
			// command.
			AdvGraphicLayer target = commands.FindLayerFromObjectName(m_name);

			AdvGraphicObject3DPrefab target3DPrefab = target.DefaultObject.TargetObject as AdvGraphicObject3DPrefab;
			LordMotion lordMotion = target3DPrefab.CurrentObject.GetComponentInChildren<LordMotion>();
			lordMotion.StartBodyMotion(m_motionKey);
		}

		public override string[] GetExtraCommandIdArray(AdvCommand next)
		{
			//引数１に文字列を持っている場合かつ、
			//次のコマンドが表示系コマンドや待ち系コマンド（[Text]、[PageCtrl]）がない場合は、
			//次のコマンドと一緒に動くようにして、[Text]完了まで表示するようにする
			//これは[Wait]コマンドでも同じ
			if (IsEmptyCell(AdvColumnName.Text) && IsEmptyCell(AdvColumnName.PageCtrl))
				return null;
			return new string[] { AdvColumnName.Text.QuickToString() }; ;
		}
	}
}
