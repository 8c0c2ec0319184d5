namespace Scramble.Game.World.Common
{
	/// <summary>
	/// Scene argument keys of World/Top for the quest it opens; each name is the key string
	/// SceneRoot_WorldTop reads.
	/// </summary>
	public static class TopWorldMenu
	{
		public enum eSceneArgKey
		{
			selectWorldNo,
			selectAreaNo,
			selectChapterNo,
			selectSubQuestClusterNo,
			selectSubQuestNo,
			selectEventQuestClusterNo,
			selectEventQuestNo,
			eventPoint,
		}
	}

	/// <summary>
	/// Scene argument keys of World/Top for the shortcut it takes; each name is the key string
	/// SceneRoot_WorldTop reads.
	/// </summary>
	public static class WorldTopUI
	{
		public enum eSceneArgKey
		{
			shortCutTarget,
			fromResult,
		}
	}
}
