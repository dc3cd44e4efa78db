/*
 * Plays a one-shot particle effect at a target's position, calls back after Delay seconds, then
 * destroys itself once the particle duration has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class SummonEffectHelper : MonoBehaviour
{
    public float Delay = 0.5f;
    
    private ParticleSystem Particle;
    private Action<SummonEffectHelper> EndAct;
    private Coroutine SummonLive;

    private void Awake()
    {
        Particle = GetComponent<ParticleSystem>();
    }

    private void OnDestroy()
    {
        if (SummonLive != null)
        {
            StopCoroutine(SummonLive);
        }
    }
    
    /// <summary>
    /// 设置召唤效果
    /// </summary>
    /// <param name="target">目标</param>
    public void SetSummon(Transform target, Action<SummonEffectHelper> endAct)
    {
        transform.position = target.position;
        Particle.Play();
        EndAct = endAct;
        
        // A repeated SetSummon restarts the timer from zero.
        if (SummonLive != null)
        {
            StopCoroutine(SummonLive);
        }
        SummonLive = StartCoroutine(SummonRun(target));
    }

    private IEnumerator SummonRun(Transform target)
    {
        // Timeline example: with Delay 0.5 and a particle duration of 2 s, endAct runs at 0.5 s
        // and the object is destroyed at 2 s.
        yield return new WaitForSeconds(Delay);
        EndAct?.Invoke(this);
        SummonLive = null;
        yield return new WaitForSeconds(Particle.main.duration - Delay);
        Destroy(gameObject);
    }
}
