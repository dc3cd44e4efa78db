/*
 * MessagePack data class of six int members under contiguous keys 0–5. Name and Description are
 * ints here, not strings.
 */
using MessagePack;

namespace Proto {
    [MessagePackObject]
    public class SkillConfig {
        [Key(0)]
        public int Id { get; set; }
        [Key(1)]
        public int Name { get; set; }
        [Key(2)]
        public int Description { get; set; }
        [Key(3)]
        public int SkillType { get; set; }
        [Key(4)]
        public int TargetType { get; set; }
        [Key(5)]
        public int TargetNum { get; set; }
    }
}
