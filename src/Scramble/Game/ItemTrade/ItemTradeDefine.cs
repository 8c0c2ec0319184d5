namespace Scramble.Game.ItemTrade
{
	/// <summary>
	/// Screen state of the item trade popup.
	/// </summary>
	public enum eState
	{
		/// <summary>The banner list.</summary>
		Top,
		/// <summary>A banner's items are open.</summary>
		OpenBanner,
	}

	/// <summary>
	/// Tab of the item trade popup; the value is the tab index.
	/// </summary>
	public enum eTabType
	{
		Normal = 0,
		Event = 1,
	}

	/// <summary>
	/// Why an item can no longer be traded; the value indexes the row's sold-out mark objects.
	/// </summary>
	public enum eSoldOutType
	{
		None = -1,
		/// <summary>The trade period is over.</summary>
		Term = 0,
		/// <summary>No trades left.</summary>
		MaxTrade = 1,
		/// <summary>A one-of item the user already owns.</summary>
		OnlyItem = 2,
	}

	/// <summary>
	/// Layout of a trade contents scroll view.
	/// </summary>
	public enum eScrollType
	{
		/// <summary>A list of banners.</summary>
		Banner,
		/// <summary>Items without a header.</summary>
		DirectContants,
		/// <summary>Items under the banner header.</summary>
		BannerInContants,
	}
}
