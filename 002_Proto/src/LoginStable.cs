// 界面脚本（预制体 Assets/UI/Prefab/Login/LoginStable.prefab），功能待补
public class LoginStable : BaseUI
{
}
