using System.Collections;

/// <summary>
/// JSON array as read and written by LKMiniJsonExtensions.
/// </summary>
public class MiniJsonArrayList : ArrayList
{
}
