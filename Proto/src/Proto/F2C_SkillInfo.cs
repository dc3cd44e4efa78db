/*
 * MemoryPack message reporting one skill's remaining and total use counts and cooldowns, all as
 * ints.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_SkillInfo: ProtoObject
    {
        /// <summary>
        /// Orders 0 to 4 set each field's serialized position, so renumbering them changes the wire
        /// format.
        /// </summary>
        [MemoryPackOrder(0)]
        public int SkillId { get; set; }
        
        [MemoryPackOrder(1)]
        public int UseCountLeft { get; set; }
        
        [MemoryPackOrder(2)]
        public int UseCountTotal { get; set; }
        
        [MemoryPackOrder(3)]
        public int CoolDownLeft { get; set; }
        
        [MemoryPackOrder(4)]
        public int CoolDownTotal { get; set; }
    }
}
