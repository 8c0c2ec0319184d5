// Stand-in for the Metaps analytics SDK (MetapsAnalyticsScript): an analytics service, plain: events go nowhere.
public static class MetapsAnalyticsScript
{
	public static void TrackEvent(string category, string name) { }

	public static void TrackPurchase(string productId, double price, string currencyCode) { }
}
