/// <summary>Numbers for display, with thousands separators.</summary>
public static class Currency
{
	public static string currency(long value)
	{
		return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string currencyL(long value)
	{
		return currency(value);
	}
}
