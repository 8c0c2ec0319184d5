/*
 * Scenario command that plays a face motion, named by Arg2, on the LordMotion inside the 3D prefab
 * of the character layer named by Arg1.
 */
using Scramble.Game.Lord;

namespace Utage
{
	/// <summary>
	/// [Face] 顔モーション変更
	/// </summary>
	public class AdvCommandFace : AdvCommand
	{
		string m_name;
		string m_faceKey;

		public AdvCommandFace(StringGridRow row)
			: base(row)
		{
			// オブジェクト名
			this.m_name = ParseCellOptional<string>(AdvColumnName.Arg1, string.Empty);
			// 顔キー名
			this.m_faceKey= ParseCellOptional<string>(AdvColumnName.Arg2, string.Empty);
		}

		public override void DoCommand(AdvEngine engine)
		{
			AdvGraphicGroup commands = engine.GraphicManager.CharacterManager;

			// An empty name makes the command do nothing.
			if( string.IsNullOrEmpty( m_name ) )
				return;

			AdvGraphicLayer target = commands.FindLayerFromObjectName( m_name );
			// The layer's default object must be a 3D prefab holding a LordMotion, since each
			// lookup result is used directly.
			AdvGraphicObject3DPrefab target3DPrefab = target.DefaultObject.TargetObject as AdvGraphicObject3DPrefab;
			LordMotion lordMotion = target3DPrefab.CurrentObject.GetComponentInChildren<LordMotion>();
			lordMotion.StartFaceMotion( m_faceKey );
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
