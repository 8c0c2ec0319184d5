using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カード表示の部品: カード情報を受け取って表示する
	/// </summary>
	public interface ICardData
	{
		void SetData(CardRecord cardRecord);
	}
}
