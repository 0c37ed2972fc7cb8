// Stand-in for the tweet plugin's C# side: prints the message; nothing is sent.
namespace submit
{
	public static class TwitterUtility
	{
		public static void tweet(string message) { System.Console.WriteLine("tweet: " + message.Replace("\n", " ")); }
	}
}
