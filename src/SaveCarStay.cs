/// <summary>
/// 保存的停车位
/// </summary>
[System.Serializable]
public class SaveCarStay
{
    public string carStayPosId;
    public bool IsLocked;
    public bool isInstallPickMachine;
    /// <summary>
    /// Null when the stay position has no PickingMachine component.
    /// </summary>
    public SavePickingMachine savePickingMachine;
}
