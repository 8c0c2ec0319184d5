/*
 * A preview of a card's units during placement: it is redrawn at a board position, deleted through
 * the object pool, and exposes its body.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Scramble.Lib.Util;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// カード配置のプレビュー
	/// </summary>
	public interface IPreviewUnits
	{
		void DeleteUnit(ObjectPoolManager pool);
		void UpdateView(InGameController controller, F32Vector3 pos);
		bool IsCannnotMovable();
		UnitBody GetBody();
	}
}
