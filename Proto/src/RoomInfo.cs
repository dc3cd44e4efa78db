using Proto;

/// <summary>
/// Team and matchmaking state of the current room. State starts at 0.
/// </summary>
public class RoomInfo
{
    //战队信息
    public long TeamID;

    //队长ID
    public long LeaderID;

    //状态
    public byte State = 0;

    //队员列表信息
    public L2C_TeamInfo Team;

    //匹配开始时间
    public long MatchStartTime;
    //匹配类型
    public int MatchModel;
    //卡牌选择类型
    public int CardCollectType;
}
