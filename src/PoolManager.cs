/*
 * Creates the shared pools for snowballs, crash and blow effects, and wheel trails under this
 * object, then preloads each one asynchronously. Other code reaches the pools through this
 * singleton's properties.
 */
using UnityEngine;
using UniRx;
using HyperCasual;

public class PoolManager : HyperCasual.SingletonMonoBehaviour<PoolManager>
{
    [SerializeField]
    SnowBall snowballPrefab;
    [SerializeField]
    ParticleForPool snowballCrashEffectPrefab;
    [SerializeField]
    ParticleForPool blowEffectPrefab;
    [SerializeField]
    TrailForPool wheelTrailPrefab;

    public ComponentPool<SnowBall> snowballPool { get; private set; }
    public ComponentPool<ParticleForPool> crashEffectPool { get; private set; }
    public ComponentPool<ParticleForPool> blowEffectPool { get; private set; }
    public ComponentPool<TrailForPool> wheelTrailPool { get; private set; }

    void Awake()
    {
        snowballPool = new ComponentPool<SnowBall>(transform, snowballPrefab);
        crashEffectPool = new ComponentPool<ParticleForPool>(transform, snowballCrashEffectPrefab);
        blowEffectPool = new ComponentPool<ParticleForPool>(transform, blowEffectPrefab);
        wheelTrailPool = new ComponentPool<TrailForPool>(transform, wheelTrailPrefab);

        // Preload counts scale with the player count: with 4 players, that is 12 snowballs, 20
        // crash effects, 12 blow effects and 24 trails.
        snowballPool.PreloadAsync(GameRuleController.Instance.PlayerNum * 3, 1)
            .Subscribe(_ => { });

        crashEffectPool.PreloadAsync(GameRuleController.Instance.PlayerNum * 5, 1)
            .Subscribe(_ => { });

        blowEffectPool.PreloadAsync(GameRuleController.Instance.PlayerNum * 3, 1)
            .Subscribe(_ => { });

        wheelTrailPool.PreloadAsync(GameRuleController.Instance.PlayerNum * 3 * 2, 1)
            .Subscribe(_ => { });
    }
}
