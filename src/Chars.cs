/// <summary>
/// One shared read-only array holding just the dash character.
/// </summary>
public static class Chars
{
	public static readonly char[] dash = new char[] { '-' };
}
