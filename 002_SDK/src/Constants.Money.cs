/// <summary>
/// Caps that Money.Clip holds the currencies to: App's SOFTCURRENCY_MAX / HARDCURRENCY_MAX
/// (2,100,000,000), which leave room under int.MaxValue for the App.JammingValue1 offset that
/// Money adds when it stores an amount.
/// </summary>
public static class Constants
{
	public const int Money_SoftCurrency_Max = App.SOFTCURRENCY_MAX;
	public const int Money_HardCurrency_Max = App.HARDCURRENCY_MAX;
}
