// Stand-in for the SocialConnector share plug-in: the device's share sheet, plain: it shares nothing.
namespace SocialConnectorNameSpace
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl) { }
	}
}
