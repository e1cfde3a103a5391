using System;

/// <summary>
/// One reward of a quest. A struct, so a fresh array's elements can be written in place.
/// </summary>
[Serializable]
public struct TaskReward
{
    public DummyCurrencyType currency;
    public int value;
}
