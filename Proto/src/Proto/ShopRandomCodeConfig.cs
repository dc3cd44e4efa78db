/*
 * MessagePack data class of two ints and two int arrays under keys 0–3. Both arrays stay null when
 * data does not supply them.
 */
using MessagePack;

namespace Proto {
    [MessagePackObject]
    public class ShopRandomCodeConfig {
        [Key(0)]
        public int Id { get; set; }
        [Key(1)]
        public int Type { get; set; }
        [Key(2)]
        public int[] CardConsume { get; set; }
        [Key(3)]
        public int[] StoreConsume { get; set; }
    }
}
