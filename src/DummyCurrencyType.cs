/// <summary>
/// Currency of a quest reward.
/// </summary>
public enum DummyCurrencyType
{
    Soft,
    Blueprint,
    Hard
}
