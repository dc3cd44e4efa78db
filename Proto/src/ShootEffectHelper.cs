/*
 * Moves the object from an origin to a target, either in a straight line that follows the target
 * or along an arc to where the target started, then destroys it. SetShoot and SetParabola place
 * the object at the origin, play its particles with children, store the three callbacks and
 * replace any running flight coroutine. Both coroutines advance once per physics step: StartAct
 * fires when movement begins, UpdateAct after each step, and EndAct before destruction. When
 * origin or target is null, or Speed is not positive, EndAct fires and the coroutine ends without
 * moving or destroying the object.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 发射/特效飞行控制助手类
/// 实现功能：直线追踪飞行 + 抛物线飞行
/// 依赖：UnityEngine.ParticleSystem、Coroutine协程、回调委托Action
/// </summary>
public class ShootEffectHelper : MonoBehaviour
{
    /// <summary>飞行移动速度（可编辑）</summary>
    public float Speed = 30f;

    /// <summary>当前物体粒子系统</summary>
    private ParticleSystem Particle;

    #region 外部绑定回调委托
    /// <summary>发射【开始】时回调</summary>
    private Action<ShootEffectHelper> StartAct;

    /// <summary>飞行过程【每帧更新】回调</summary>
    private Action<ShootEffectHelper> UpdateAct;

    /// <summary>飞行【结束/销毁】回调</summary>
    private Action<ShootEffectHelper> EndAct;
    #endregion

    /// <summary>动态发射逻辑携程引用，用于中断/销毁</summary>
    private Coroutine ShootLive;

    #region Unity生命周期
    void Awake()
    {
        Particle = GetComponent<ParticleSystem>();
    }

    void OnDestroy()
    {
        // Stops a flight still running when the object is destroyed from outside; EndAct is not
        // raised on this path.
        if (ShootLive != null)
        {
            StopCoroutine(ShootLive);
        }
    }
    #endregion

    // ===================================================================
    // 直线追踪发射
    // ===================================================================
    /// <summary>
    /// 发射一条直线追踪目标的特效
    /// </summary>
    public void SetShoot(Transform origin, Transform target
        , Action<ShootEffectHelper> startAct, Action<ShootEffectHelper> updateAct, Action<ShootEffectHelper> endAct)
    {
        transform.position = origin.position;
        Particle.Play(true);

        StartAct = startAct;
        UpdateAct = updateAct;
        EndAct = endAct;

        // A second call on the same object replaces the flight. The stopped coroutine raises no
        // EndAct, and the new callbacks are already stored.
        if (ShootLive != null)
        {
            StopCoroutine(ShootLive);
        }
        ShootLive = StartCoroutine(ShootRun(origin, target, 0));
    }

    /// <summary>
    /// 直线飞行核心携程
    /// </summary>
    IEnumerator ShootRun(Transform origin, Transform target, float delay = 0.0f)
    {
        WaitForFixedUpdate wait = new();
        bool _isShooting = false;

        if (origin == null || target == null)
        {
            Debug.LogError($"ShootRun参数异常：origin={origin}, target={target}");
            EndAct?.Invoke(this);
            yield break;
        }

        if (Speed <= 0)
        {
            Debug.LogWarning($"ShootRun速度异常：Speed={Speed}");
            EndAct?.Invoke(this);
            yield break;
        }

        yield return new WaitForSeconds(delay);
        _isShooting = true;
        StartAct?.Invoke(this);

        // Example: Speed 30 with a fixedDeltaTime of 0.02 gives 0.6 units per step, and the object
        // snaps onto the target once it is within 0.3.
        float moveStep = Speed * Time.fixedDeltaTime;
        float stopThreshold = moveStep * 0.5f;

        while (_isShooting)
        {
            if (target == null)
            {
                break;
            }

            // The target's position is read again every step, so the flight follows a moving
            // target; if the target is destroyed the loop ends and EndAct still fires.
            Vector3 toTarget = target.position - transform.position;
            float sqrDistance = toTarget.sqrMagnitude;

            if (sqrDistance <= stopThreshold * stopThreshold)
            {
                transform.position = target.position;
                break;
            }

            // 方向朝向计算
            if (toTarget.x < 0)
            {
                // Vector2.Angle is unsigned, so the quadrant picks the sign. For a target to the
                // left, the local left axis is turned toward it, and otherwise the right axis is,
                // which keeps z within ±90°. Example: toTarget (-1,-1) gives +45°, pointing the
                // left axis down-left.
                if (toTarget.y < 0)
                {
                    float angle = Vector2.Angle(toTarget, Vector3.left);
                    transform.localEulerAngles = new Vector3(0, 0, angle);
                }
                else
                {
                    float angle = Vector2.Angle(toTarget, Vector3.left);
                    transform.localEulerAngles = new Vector3(0, 0, -angle);
                }
            }
            else
            {
                if (toTarget.y < 0)
                {
                    float angle = Vector2.Angle(toTarget, Vector3.right);
                    transform.localEulerAngles = new Vector3(0, 0, -angle);
                }
                else
                {
                    float angle = Vector2.Angle(toTarget, Vector3.right);
                    transform.localEulerAngles = new Vector3(0, 0, angle);
                }
            }

            // 本体移动
            Vector3 moveDelta = toTarget.normalized * moveStep;
            // On the last step the move is limited to the remaining vector, so the object cannot
            // pass a target that is closer than one step but outside the snap distance.
            if (sqrDistance < moveDelta.sqrMagnitude)
            {
                moveDelta = toTarget;
            }
            transform.position += moveDelta;

            UpdateAct?.Invoke(this);
            yield return wait;
        }

        _isShooting = false;
        EndAct?.Invoke(this);

        ShootLive = null;
        Destroy(gameObject);
    }

    // ===================================================================
    // 抛物线飞行发射
    // ===================================================================
    /// <summary>
    /// 发射一条【抛物线轨迹】飞行特效
    /// </summary>
    /// <param name="origin">发射起点</param>
    /// <param name="target">目标点</param>
    /// <param name="height">抛物线峰值高度</param>
    /// <param name="rotate">飞行过程自转速度</param>
    public void SetParabola(Transform origin, Transform target, float height, int rotate
        , Action<ShootEffectHelper> startAct, Action<ShootEffectHelper> updateAct, Action<ShootEffectHelper> endAct)
    {
        transform.position = origin.position;
        Particle.Play(true);

        StartAct = startAct;
        UpdateAct = updateAct;
        EndAct = endAct;

        if (ShootLive != null)
        {
            StopCoroutine(ShootLive);
        }
        ShootLive = StartCoroutine(ParabolaRun(origin, target, height, rotate));
    }

    /// <summary>
    /// 抛物线飞行核心逻辑
    /// 数学公式：
    /// - X轴：线性匀速
    /// - Y轴：起点 + 抛物线偏移，中间拱形最高
    /// - Z轴：锁定初始值
    /// - 恒定自转
    /// </summary>
    IEnumerator ParabolaRun(Transform origin, Transform target, float height, int rotateSpeed)
    {
        WaitForFixedUpdate wait = new();
        bool _isShooting = false;

        if (origin == null || target == null)
        {
            Debug.LogError($"ParabolaRun参数异常：origin={origin}, target={target}");
            EndAct?.Invoke(this);
            yield break;
        }

        if (Speed <= 0)
        {
            Debug.LogWarning($"ParabolaRun速度异常：Speed={Speed}");
            EndAct?.Invoke(this);
            yield break;
        }

        _isShooting = true;
        StartAct?.Invoke(this);

        // Both ends are captured once, so the arc does not follow a target that moves later; the
        // target is only checked for null.
        Vector3 startPos = origin.position;
        Vector3 endPos = target.position;

        // 计算固定飞行时长（距离 / 速度）
        float distanceX = Mathf.Abs(endPos.x - startPos.x);
        // Flight time uses only the horizontal distance. When origin and target share an x,
        // totalTime is 0, t becomes 1 on the first step and the object lands at once.
        float totalTime = distanceX / Speed;

        float currentTime = 0f;
        float currentZAngle = 0f;

        while (_isShooting)
        {
            if (target == null)
            {
                break;
            }

            currentTime += Time.fixedDeltaTime;
            // t runs from 0 to 1, and the height term 1-(2t-1)² is 0 at both ends and 1 at t=0.5.
            // Example: start y 0, end y 2, height 3 and t 0.25 give 0.5 + 3*0.75 = 2.75.
            float t = Mathf.Clamp01(currentTime / totalTime);

            // ========== XYZ三轴抛物线公式 ==========
            // X：水平匀速线性
            float x = Mathf.Lerp(startPos.x, endPos.x, t);
            // Y：起点基准 + 抛物线高度偏移
            float y = Mathf.Lerp(startPos.y, endPos.y, t)
                      + height * (1 - Mathf.Pow(t * 2 - 1, 2));
            // Z：保持原值不变
            float z = startPos.z;

            // 应用位置
            transform.position = new Vector3(x, y, z);

            // 飞行过程：恒定自转
            currentZAngle += rotateSpeed * Time.fixedDeltaTime;
            // rotateSpeed builds up in degrees per second, so 360 gives one turn per second; the
            // rotation is replaced each step rather than added to.
            transform.localEulerAngles = new Vector3(0, 0, currentZAngle);

            // UpdateAct runs before the end check, so it also fires on the final step.
            UpdateAct?.Invoke(this);

            // 到达目标点 结束
            if (t >= 1f)
            {
                // The snap uses endPos, whose z may differ from the start z kept during the
                // flight.
                transform.position = endPos;
                break;
            }

            yield return wait;
        }

        // 收尾销毁
        _isShooting = false;
        EndAct?.Invoke(this);
        ShootLive = null;
        Destroy(gameObject);
    }
}
