/*
 * MemoryPack record of eleven members: ids, strings, small numbers and one list of longs. Each
 * MemoryPackOrder number fixes a member's position in the binary stream, so renumbering or
 * reordering members breaks data written before the change.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class RoleInfo: ProtoObject
    {
        [MemoryPackOrder(0)]
        public long AccountId { get; set; }
        [MemoryPackOrder(1)]
        public long RoleId { get; set; }
        [MemoryPackOrder(2)]
        public string Account { get; set; }
        [MemoryPackOrder(3)]
        public string Platform { get; set; }
        [MemoryPackOrder(4)]
        public string Channel { get; set; }
        [MemoryPackOrder(5)]
        public byte State { get; set; }
        [MemoryPackOrder(6)]
        public string RoleName { get; set; }
        [MemoryPackOrder(7)]
        public int Rating { get; set; }
        /// <summary>
        /// Cash starts as an empty list. The string members have no initializer and stay null until
        /// they are set.
        /// </summary>
        [MemoryPackOrder(8)]
        public List<long> Cash { get; set; } = new List<long>();
        [MemoryPackOrder(9)]
        public int Region { get; set; }
        [MemoryPackOrder(10)]
        public int Country { get; set; }
    }
}
