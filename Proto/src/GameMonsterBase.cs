/*
 * Shared base for the monster views. Awake caches the SkeletonGraphic, the SpineHelper and the
 * parent GameMonsterItem, and SetInfo stores the monster data, looks up its unit config and puts
 * it into Standby. Subclasses implement the three animation actions and read the public fields set
 * here.
 */
using Proto;
using Spine.Unity;
using UnityEngine;

public abstract class GameMonsterBase : MonoBehaviour
{
    [HideInInspector] public MonsterInfo Info;

    [HideInInspector] public UnitConfig Config;

    [HideInInspector] public SpineHelper Helper;

    [HideInInspector] public bool IsRight;

    [HideInInspector] public GameMonsterItem Self;

    [HideInInspector] public GameMonsterItem Target;

    [HideInInspector] public MonsterInfo TargetInfo;

    [HideInInspector] public SkeletonGraphic Ske;

    [HideInInspector] public int AttackStep;

    [HideInInspector] public bool IsFinal;

    [HideInInspector] public bool IsDeath;

    private void Awake()
    {
        Ske = GetComponent<SkeletonGraphic>();
        // Self is looked up among the parents, so the model must sit under a GameMonsterItem.
        Self = GetComponentInParent<GameMonsterItem>();
        Helper = GetComponent<SpineHelper>();
    }

    public abstract void Standby();

    public abstract void Attack(GameMonsterItem target, MonsterInfo targetInfo);

    public abstract void Hit(bool isFinal, MonsterInfo info);

    public virtual void SetInfo(MonsterInfo info, bool isRight)
    {
        Info = info;
        Config = MgrSingleton<ConfigMgr>.Instance.GetUnitConfig(Info.ConfigId);
        // Helper is fetched again so that it is set even if SetInfo runs before Awake.
        Helper = GetComponent<SpineHelper>();
        IsRight = isRight;
        // This calls the subclass override; subclasses register their Spine callbacks only after
        // this call returns.
        Standby();
    }
}
