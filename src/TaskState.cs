/// <summary>
/// Quest state: Ready is active, RewardAwaits done and unpaid, Ended paid.
/// </summary>
public enum TaskState
{
    Ready,
    InProgress,
    RewardAwaits,
    Ended
}
