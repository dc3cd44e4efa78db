/*
 * MessagePack data class of eleven members under keys 0–10, mixing ints, strings and int arrays.
 * Name is an int, while ResId and both audio members are strings. The string and array members
 * have no initializer, so they are null unless deserialized data supplies them.
 */
using MessagePack;

namespace Proto {
    [MessagePackObject]
    public class UnitConfig {
        [Key(0)]
        public int Id { get; set; }
        [Key(1)]
        public int Type { get; set; }
        [Key(2)]
        public int Level { get; set; }
        [Key(3)]
        public int Name { get; set; }
        [Key(4)]
        public string ResId { get; set; }
        [Key(5)]
        public int[] Attribute { get; set; }
        [Key(6)]
        public int[] AttrValues { get; set; }
        [Key(7)]
        public int AttackPattern { get; set; }
        [Key(8)]
        public int AttackStep { get; set; }
        [Key(9)]
        public string AttackAudio { get; set; }
        [Key(10)]
        public string HitAudio { get; set; }
    }
}
