/*
 * Carries a card-state update as three CardInfo lists plus two byte counts, each limited to 0–255;
 * MemoryPackOrder fixes every member's serialized position, so renumbering breaks compatibility
 * between sender and receiver.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_CardChange : ProtoObject//自己的数据
    {
        [MemoryPackOrder(0)]
        public List<CardInfo> OutCards { get; set; } = new();
        [MemoryPackOrder(1)]
        public List<CardInfo> AddCards { get; set; } = new();
        [MemoryPackOrder(2)]
        public List<CardInfo> Cards { get; set; } = new();	
    	[MemoryPackOrder(3)]
    	public byte CardLeft { get; set; }
    	[MemoryPackOrder(4)]
    	public byte StackCount { get; set; }
    }
}
