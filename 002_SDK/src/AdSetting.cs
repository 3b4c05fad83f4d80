/// <summary>
/// A per-window ad entry that AdSettingManager filters and looks up by windowIndex.
/// </summary>
public class AdSetting
{
    public int windowIndex;
    public bool enable;
    public int percent;
    public AdType type;
    public string unitID;
}
