using System;

/// <summary>
/// 任务进度
/// </summary>
[Serializable]
public class QuestProgress
{
    /// <summary>
    /// No check keeps Current at or below Max; both start at zero.
    /// </summary>
    public int Current;
    public int Max;
}
