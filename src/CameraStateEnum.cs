/// <summary>
/// State of the camera manager (no states named yet).
/// </summary>
public enum CameraStateEnum
{
}
