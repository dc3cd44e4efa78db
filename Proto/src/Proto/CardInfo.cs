/*
 * Describes one card for MemoryPack serialization, with a long and an int identifier, two byte
 * flags, an extra effect id with its integer parameters, and a nested cheat detail.
 */
using MemoryPack;
using System.Collections.Generic;

namespace Proto
{
    [MemoryPackable]
    public partial class CardInfo : ProtoObject
    {
        [MemoryPackOrder(0)]
        public long Guid { get; set; }
        [MemoryPackOrder(1)]
        public int CardId { get; set; }
    	[MemoryPackOrder(2)]
    	public byte bShowBack { get; set; }
    	[MemoryPackOrder(3)]
    	public byte bShowBlock { get; set; }
    	[MemoryPackOrder(4)]
    	public int ExEffectId { get; set; }
    	/// <summary>
    	/// A newly built instance starts with an empty list here, not null.
    	/// </summary>
    	[MemoryPackOrder(5)]
    	public List<int> ExEffectParams { get; set; } = new();
    	[MemoryPackOrder(6)]
    	public CheatDetail CheatInfo { get; set; }
    }
}
