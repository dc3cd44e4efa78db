// 界面脚本（预制体 Assets/UI/Prefab/Login/SetCountryPanel.prefab），功能待补
public class SetCountryPanel : BaseUI
{
}
