// Stand-in for the SmartBeat crash reporter (SmartBeat.SmartBeat): a reporting service, plain: switching it on or off changes nothing here.
namespace SmartBeat
{
	public static class SmartBeat
	{
		public static void enable() { }
		public static void disable() { }
	}
}
