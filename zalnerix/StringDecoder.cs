// Stand-in for the decoder of the code's hidden strings: it decodes nothing and puts no plain
// text in their place; it hands back its first argument unchanged.
namespace zalnerix
{
	public static class StringDecoder
	{
		public static string DecodeString(string s, int key)
		{
			return s;
		}
	}
}
