/// <summary>
/// Why a run ended.
/// </summary>
public enum GameOverCasesEnum
{
    OutOfFuel,
    RolledOver,
    Trigerred
}
