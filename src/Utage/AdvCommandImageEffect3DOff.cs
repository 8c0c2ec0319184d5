/*
 * Variant of AdvCommandImageEffect3D that passes true, not false, to the shared
 * AdvCommandBaseImageEffect3D.
 */
namespace Utage
{
	/// <summary>
	/// [ImageEffect3D] 3Dイメージエフェクト設定
	/// </summary>
	internal class AdvCommandImageEffect3DOff : AdvCommandBaseImageEffect3D
	{
		public AdvCommandImageEffect3DOff(StringGridRow row, AdvSettingDataManager dataManager)
			: base(row, dataManager, true)
		{
		}
	}
}
