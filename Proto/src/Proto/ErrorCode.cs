namespace Proto
{
    /// <summary>
    /// 消息 Error 字段的取值，0 为成功。
    /// </summary>
    public static class ErrorCode
    {
        public const int ERR_Success = 0;
        public const int Success = ERR_Success;
    }

    /// <summary>
    /// F2C_RoomStatueSync.Action 的取值（见 GameControlStableBase / GameNormalBackgroundBase）。
    /// </summary>
    public enum System_Action_Type : byte
    {
        Pick = 3,       // 选牌
        Battleing = 7,  // 战斗
        End = 9,        // 结束，显示阵型遮罩
    }

    /// <summary>
    /// Only named by a using alias (GameMonsterWindow.cs).
    /// </summary>
    public class Event
    {
    }
}
