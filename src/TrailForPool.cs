/*
 * A pooled trail that follows an anchor, then returns itself to its pool some time after being
 * cast off. Init resets it and attaches the anchor. Update copies the anchor's position and counts
 * elapsed time. CastOffTrail detaches it and sets the deadline. Entering Game sets a 5-second
 * trail, and leaving Result clears it and returns it; these subscriptions are made in OnEnable and
 * disposed in OnDisable.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailForPool : MonoBehaviour
{
    bool isFirstStart = true;
    
    private ComponentPool<TrailForPool> pool;
    private TrailRenderer trail;
    private Transform target;
    private float lifetime;
    private float deleteTime;
    private IDisposable onResultEnd, onGameStart;

    public float startWidth
    {
        get { return trail.startWidth; }
        set { trail.startWidth = value; }
    }

    public float time
    {
        get { return trail.time; }
        set { trail.time = value; }
    }

    void OnEnable()
    {
        isFirstStart = false;
        
        // 自分に付いているTrailRendererを取得
        trail = GetComponent<TrailRenderer>();

        onResultEnd = StateManager.Result.OnEnd.Subscribe(_ =>
        {
            // Result画面に行ったらTrail停止
            trail.time = 0;
            if (pool != null)
            {
                pool.Return(this);
            }
        });
        
        onGameStart = StateManager.Game.OnStart.Subscribe(_ =>
        {
            // Game画面に行ったらTrail開始
            trail.time = 5.0f;
        });
    }

    void OnDisable()
    {
        // 次のOnEnableで購読し直す
        onResultEnd.Dispose();
        onGameStart.Dispose();
    }

    void Update()
    {
        //もしアウトなら
        if (lifetime > deleteTime)
        {
            //Trailを消したら
            trail.time = 0;
            //プールにもどしてね
            if (pool != null)
            {
                pool.Return(this);
            }
        }
        // Time is added after the deadline check, so the check sees time accumulated up to the
        // previous frame.
        lifetime += Time.deltaTime;
        
        // targetがnullじゃなかったら追跡する
        if (target != null) transform.position = target.transform.position;
    }

    /// <summary>
    /// 初期化する
    /// </summary>
    /// <param name="lifetime">軌跡の存在時間</param>
    /// <param name="anchor"></param>
    public void Init(float lifetime, Transform anchor, ComponentPool<TrailForPool> pool)
    {
        // TrailRendererが付いてなかったら取得する
        if (trail == null)
        {
            trail = GetComponent<TrailRenderer>();
        }

        // A huge deadline keeps an attached trail alive until CastOffTrail sets a real one.
        deleteTime = 1e8f;
        trail.time = lifetime;
        this.lifetime = 0;
        this.pool = pool;
        //メンバ変数に入れての
        target = anchor;
    }

    //ボールが投げられたときに呼ばれる用の軌跡を消すメソッド
    public void CastOffTrail(float deletetime)
    {
        // 投げたボールから軌跡を剥がす
        target = null;

        //軌跡の削除時間
        deleteTime = deletetime;

        // Restarts the clock: after CastOffTrail(0.5), the trail is cleared and returned on the
        // first frame whose check sees more than 0.5 seconds elapsed.
        lifetime = 0;
    }
}
