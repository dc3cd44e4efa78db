/*
 * MessagePack data class pairing an int id with an int array and a string array.
 */
using MessagePack;

namespace Proto {
    [MessagePackObject]
    public class SystemConfig {
        [Key(0)]
        public int Id { get; set; }
        [Key(1)]
        public int[] Pint { get; set; }
        [Key(2)]
        public string[] PString { get; set; }
    }
}
