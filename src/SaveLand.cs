/// <summary>
/// 保存的土地
/// </summary>
[System.Serializable]
public class SaveLand
{
    public string landId;
    public bool IsLocked;
}
