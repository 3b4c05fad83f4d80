using System.Collections;

/// <summary>
/// JSON object as read and written by LKMiniJsonExtensions.
/// </summary>
public class MiniJsonHashtable : Hashtable
{
}
