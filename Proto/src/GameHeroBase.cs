/*
 * Abstract base for hero models: it holds the shared battle state (target, hit flags, attack and
 * idle counters) and caches the components that subclasses drive. Subclasses implement each
 * animation state. SetInfo loads the skin config and starts standby, and subclasses register their
 * Spine event callbacks after it returns.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

// 英雄单位基础组件，主要是管理骨骼动画
public abstract class GameHeroBase : MonoBehaviour
{
    [HideInInspector]
    public PlayerInfo Info;

    [HideInInspector]
    public HeroSkinConfig SkinConfig;

    [HideInInspector]
    public SpineHelper Helper;

    [HideInInspector]
    public bool IsRight;

    [HideInInspector]
    public GameHeroItem Self;

    [HideInInspector]
    public GameHeroItem Target;

    [HideInInspector]
    public bool TargetIsBoss;

    [HideInInspector]
    public bool TargetWillDeath;

    [HideInInspector]
    public SkeletonGraphic Ske;

    /// <summary>
    /// Counts hits delivered in the current attack; subclasses reset it when an attack starts.
    /// </summary>
    [HideInInspector]
    public int AttackStep;

    [HideInInspector]
    public bool IsFinal;

    [HideInInspector]
    public bool IsDeath;

    /// <summary>
    /// Number of finished standby loops before an idle animation; LeisureStep counts up to it.
    /// </summary>
    [HideInInspector]
    public int LeisureRule;

    [HideInInspector]
    public int LeisureStep;

    // 出现
    public abstract void Appear();

    // 待机
    public abstract void Standby();

    // 闲置
    public abstract void Leisure();

    // 攻击
    public abstract void Attack(GameHeroItem target, bool isBoss, bool willDeath);

    // 被击
    public abstract void Hit(bool isFinal, bool willDeath);

    // 死亡
    public abstract void Death();

    // 失败
    public abstract void Fail();

    // 胜利
    public abstract void Win();

    // 启动时早期初始化
    private void Awake()
    {
        Ske = GetComponent<SkeletonGraphic>();
        // Self comes from a parent GameHeroItem, while Ske and Helper come from this object.
        Self = GetComponentInParent<GameHeroItem>();
        Helper = GetComponent<SpineHelper>();
    }

    // 设置信息
    public virtual void SetInfo(PlayerInfo info, bool isRight)
    {
        Info = info;
        // The skin config is looked up by Info.SkinId, so info must be non-null.
        SkinConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(Info.SkinId);
        Helper = GetComponent<SpineHelper>();
        IsRight = isRight;
        LeisureRule = RandomLeisureRule();
        LeisureStep = 0;
        // Standby runs here, before subclass overrides register their event callbacks.
        Standby();
    }

    // 生成触发闲置所需的待机次数
    public int RandomLeisureRule()
    {
        // The integer Random.Range excludes its upper bound, so the result is 7, 8 or 9.
        return Random.Range(7, 10);
    }
}
