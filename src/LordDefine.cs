/// <summary>
/// Lord definitions.
/// </summary>
public static class LordDefine
{
	/// <summary>
	/// lord_id of each lord, in the order of the lord pictures.
	/// </summary>
	public static class LordID
	{
		public const int YAE = 1;
		public const int ENMA = 2;
		public const int HIME = 3;
		public const int MIKO = 4;
	}
}
