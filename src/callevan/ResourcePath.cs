namespace callevan
{
	public class ResourcePath
	{
		/// <summary>
		/// Every path below starts with this prefix, e.g. PREFAB becomes "callevan/Prefabs".
		/// </summary>
		private const string TEMA_ID = "callevan";

		public const string PREFAB = TEMA_ID + "/Prefabs";
		public const string SCRIPTABLE_OBJECT = TEMA_ID + "/ScriptableObjects";
		public const string GRAPHICS = TEMA_ID + "/Graphics";
	}
}
