// Interns master-data strings so equal keys share one instance; null stays null.
public static class MetroString
{
	public static string Intern(string s)
	{
		return (s == null) ? null : string.Intern(s);
	}
}
