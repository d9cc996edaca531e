// The start: plays Unity's part (builds the scene, runs the player loop, reads commands).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
