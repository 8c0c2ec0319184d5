/*
 * Fort spawn argument telling whether the fort belongs to the left lane.
 */
namespace Scramble.InGame.Model
{
	/// <summary>
	/// 砦の生成引数: 左レーンの砦か
	/// </summary>
	public class UnitArgFort : UnitArgBase
	{
		public bool isLeft;

		public UnitArgFort(bool isLeft)
		{
			this.isLeft = isLeft;
		}
	}
}
