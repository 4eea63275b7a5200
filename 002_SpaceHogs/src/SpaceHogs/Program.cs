namespace SpaceHogs
{
#if WINDOWS || XBOX
	internal static class Program
	{
		private static void Main(string[] args)
		{
			Game.SpaceHogsGame.Instance.Run();
		}
	}
#endif

}
