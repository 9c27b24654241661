/// <summary>
/// Health settings of TestPlayer; nothing reads them yet.
/// </summary>
[System.Serializable]
public class HealthProperties
{
}
