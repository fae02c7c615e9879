namespace MyGraphics
{
	public static partial class WndAPI
	{
	}
}
