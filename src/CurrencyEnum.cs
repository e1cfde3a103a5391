/// <summary>
/// Currency of an upgrade price (no currencies named yet).
/// </summary>
public enum CurrencyEnum
{
}
