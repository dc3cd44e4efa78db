// 界面脚本（预制体 Assets/UI/Prefab/Login/LoginPanel.prefab），功能待补
public class LoginPanel : BaseUI
{
}
