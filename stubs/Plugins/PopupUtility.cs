// Stand-in for the native review dialog plugin's C# side: opening prints the dialog; the answer is the one the host gives.
namespace submit
{
	public static class PopupUtility
	{
		public enum RESULT { NONE, OK, LATE, NEVER }

		static RESULT sResult = RESULT.NONE;

		public static void OpenPopupWindow(string title, string message, string yes, string late, string never)
		{
			sResult = RESULT.NONE;
			System.Console.WriteLine(("Dialog [" + title + "] " + message + " (" + yes + " / " + late + " / " + never + ")").Replace("\n", " "));
		}

		public static RESULT getResult() { return sResult; }

		/// <summary>The host's control: the user's reply in the dialog.</summary>
		public static void Answer(RESULT result) { sResult = result; }
	}
}
