/*
 * Scenario command built on AdvCommandBaseImageEffect3D, passing false where the Off variant
 * passes true.
 */
namespace Utage
{
	/// <summary>
	/// [ImageEffect3D] 3Dイメージエフェクト設定
	/// </summary>
	internal class AdvCommandImageEffect3D : AdvCommandBaseImageEffect3D
	{
		public AdvCommandImageEffect3D(StringGridRow row, AdvSettingDataManager dataManager)
			: base(row, dataManager, false)
		{
		}
	}
}
