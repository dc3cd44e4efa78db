/*
 * Plain MessagePack data class of seventy-two int, int-array and jagged-array members, keyed 0
 * through 71, with no logic of its own. With integer keys, MessagePack writes each instance as an
 * array whose slot index equals the key. The keys, not the declaration order, therefore decide the
 * wire layout. Many members come in groups that differ only by a numeric suffix.
 */
using MessagePack;

namespace Proto {
    /// <summary>
    /// This class is not partial and uses MessagePack rather than MemoryPack, so a different
    /// serializer handles it than the response classes.
    /// </summary>
    [MessagePackObject]
    public class RoundConfig {
        /// <summary>
        /// Keys run without gaps from 0. A skipped key would appear as a nil slot in the serialized
        /// array, so new members belong after key 71.
        /// </summary>
        [Key(0)]
        public int Id { get; set; }
        [Key(1)]
        public int RoundByRound { get; set; }
        [Key(2)]
        public int Round { get; set; }
        [Key(3)]
        public int RoundPhase { get; set; }
        [Key(4)]
        public int RefreshCard { get; set; }
        [Key(5)]
        public int RefreshCardRetain { get; set; }
        [Key(6)]
        public int CountDown { get; set; }
        [Key(7)]
        public int LoseHp { get; set; }
        [Key(8)]
        public int DrawCardCount { get; set; }
        [Key(9)]
        public int DrawCardMoney { get; set; }
        [Key(10)]
        public int DiscardFrequency { get; set; }
        [Key(11)]
        public int DiscardDraw { get; set; }
        [Key(12)]
        public int DiscardDrawCount { get; set; }
        [Key(13)]
        public int CardFrequency { get; set; }
        [Key(14)]
        public int CardDraw { get; set; }
        [Key(15)]
        public int CardDrawCount { get; set; }
        [Key(16)]
        public int AwardMoney { get; set; }
        [Key(17)]
        public int Monster1HP { get; set; }
        [Key(18)]
        public int Monster2HP { get; set; }
        [Key(19)]
        public int Monster3HP { get; set; }
        [Key(20)]
        public int Monster4HP { get; set; }
        /// <summary>
        /// Array members have no initializer and stay null unless data assigns them, so callers
        /// must check them before indexing.
        /// </summary>
        [Key(21)]
        public int[] SpecilAward { get; set; }
        [Key(22)]
        public int[] BossImage { get; set; }
        /// <summary>
        /// Jagged array: each inner array has its own length, and any inner array can be null on
        /// its own.
        /// </summary>
        [Key(23)]
        public int[][] BuffQuantity { get; set; }
        [Key(24)]
        public int BuffPool { get; set; }
        [Key(25)]
        public int EvacuationStrategy { get; set; }
        [Key(26)]
        public int DropProbability { get; set; }
        [Key(27)]
        public int[] PropDrops { get; set; }
        [Key(28)]
        public int ShowBox { get; set; }
        [Key(29)]
        public int BuffRound { get; set; }
        [Key(30)]
        public int[] Effect { get; set; }
        [Key(31)]
        public int[][] EffectParams { get; set; }
        [Key(32)]
        public int[][] ParameterUnit { get; set; }
        /// <summary>
        /// Keys 33–37 and 38–42 form two parallel groups whose names differ only by the suffix 1 or
        /// 2.
        /// </summary>
        [Key(33)]
        public int CardStatus1 { get; set; }
        [Key(34)]
        public int DiscardState1 { get; set; }
        [Key(35)]
        public int DrawCardStatus1 { get; set; }
        [Key(36)]
        public int ShoppingStatus1 { get; set; }
        [Key(37)]
        public int SurrenderStatus1 { get; set; }
        [Key(38)]
        public int CardStatus2 { get; set; }
        [Key(39)]
        public int DiscardState2 { get; set; }
        [Key(40)]
        public int DrawCardStatus2 { get; set; }
        [Key(41)]
        public int ShoppingStatus2 { get; set; }
        [Key(42)]
        public int SurrenderStatus2 { get; set; }
        /// <summary>
        /// Each pool count at keys 43, 45 and 47 is paired with the jagged probability table at the
        /// next key.
        /// </summary>
        [Key(43)]
        public int ShopPool1Num { get; set; }
        [Key(44)]
        public int[][] ShopPool1Probability { get; set; }
        [Key(45)]
        public int ShopPool2Num { get; set; }
        [Key(46)]
        public int[][] ShopPool2Probability { get; set; }
        [Key(47)]
        public int ShopPool3Num { get; set; }
        [Key(48)]
        public int[][] ShopPool3Probability { get; set; }
        /// <summary>
        /// Keys 49–60 hold four numbered values each for Monster1HP, Monster2HP and Monster3HP.
        /// Monster4HP at key 20 has no such set.
        /// </summary>
        [Key(49)]
        public int Monster1HP1 { get; set; }
        [Key(50)]
        public int Monster1HP2 { get; set; }
        [Key(51)]
        public int Monster1HP3 { get; set; }
        [Key(52)]
        public int Monster1HP4 { get; set; }
        [Key(53)]
        public int Monster2HP1 { get; set; }
        [Key(54)]
        public int Monster2HP2 { get; set; }
        [Key(55)]
        public int Monster2HP3 { get; set; }
        [Key(56)]
        public int Monster2HP4 { get; set; }
        [Key(57)]
        public int Monster3HP1 { get; set; }
        [Key(58)]
        public int Monster3HP2 { get; set; }
        [Key(59)]
        public int Monster3HP3 { get; set; }
        [Key(60)]
        public int Monster3HP4 { get; set; }
        [Key(61)]
        public int[] LevelObjective { get; set; }
        [Key(62)]
        public int[] MonsterPool1 { get; set; }
        [Key(63)]
        public int[] MonsterPool2 { get; set; }
        [Key(64)]
        public int[] MonsterPool3 { get; set; }
        [Key(65)]
        public int[] AwardMoney1 { get; set; }
        /// <summary>
        /// Keys 66–71 alternate a jagged table and a flat array for suffixes 1 to 3. The unsuffixed
        /// BuffQuantity and BuffPool at keys 23 and 24 use a single int for the pool rather than an
        /// array.
        /// </summary>
        [Key(66)]
        public int[][] BuffQuantity1 { get; set; }
        [Key(67)]
        public int[] BuffPool1 { get; set; }
        [Key(68)]
        public int[][] BuffQuantity2 { get; set; }
        [Key(69)]
        public int[] BuffPool2 { get; set; }
        [Key(70)]
        public int[][] BuffQuantity3 { get; set; }
        [Key(71)]
        public int[] BuffPool3 { get; set; }
    }
}
