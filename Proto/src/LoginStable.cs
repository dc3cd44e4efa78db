// 登录界面的常驻视图脚本（预制体 Assets/UI/Prefab/Login/LoginStable.prefab）；当前没有代码打开它
public class LoginStable : BaseUI
{
}
