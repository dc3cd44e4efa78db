/*
 * Holds the shared state and contract for boss scripts placed on a Spine SkeletonGraphic. Awake
 * caches the skeleton, helper and parent hero item, and SetInfo stores the config and side and
 * then calls the subclass's Standby. Subclasses keep their attack target, step count and hit flags
 * in these public fields.
 */
using Proto;
using Spine.Unity;
using UnityEngine;

public abstract class GameBossBase : MonoBehaviour
{
    [HideInInspector] public HeroSkinConfig Config;
    [HideInInspector] public SpineHelper Helper;
    [HideInInspector] public GameHeroItem Self;
    [HideInInspector] public GameHeroItem Target;
    [HideInInspector] public bool TargetIsBoss;
    [HideInInspector] public bool TargetWillDeath;
    [HideInInspector] public bool IsRight = true;
    [HideInInspector] public SkeletonGraphic Ske;
    /// <summary>
    /// Counts projectiles landed in the current attack. It is compared against Config.AttackStep to
    /// choose the final hit.
    /// </summary>
    [HideInInspector] public int AttackStep;
    [HideInInspector] public bool IsFinal;
    [HideInInspector] public bool IsDeath;

    public abstract void Standby();
    public abstract void Attack(GameHeroItem target, bool isBoss, bool willDeath);
    public abstract void Hit(bool isFinal, bool willDeath);
    public abstract void Death();

    void Awake()
    {
        Ske = GetComponent<SkeletonGraphic>();
        Self = GetComponentInParent<GameHeroItem>();
        Helper = GetComponent<SpineHelper>();
    }

    public virtual void SetInfo(HeroSkinConfig config, bool isRight)
    {
        Config = config;
        // Helper is fetched again so it is set even when SetInfo runs before Awake, as on an
        // inactive object.
        Helper = GetComponent<SpineHelper>();
        IsRight = isRight;
        // Standby is abstract, so the subclass's version runs as the last step.
        Standby();
    }
}
