using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 战斗结束请求
    /// </summary>
    [MemoryPackable]
    public partial class C2F_BattleEnd : ProtoObject
    {
    }
}
