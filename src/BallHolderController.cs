/*
 * Drives one snowball-carrying character, player or AI, through a round. An outside caller runs
 * _FixedUpdate each physics step, which reads ground contact, moves and turns the Rigidbody from
 * the ISnowBallInput direction, and checks for falling out. A held SnowBall is rented from the
 * pool by a delayed coroutine, grows with the distance moved, and leaves the character when Shoot
 * releases it or a hit crashes it. Hits record lastBlowPlayer, so a fatal fall with no spare lives
 * credits the last attacker through its OnKillPlayer event, which also scales that attacker up.
 * StateManager events reset the flags at countdown and return the held ball to the pool on Back.
 */
using System;
using DG.Tweening;
using HyperCasual;
using BeltaRix.i18n;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BallHolderController : MonoBehaviour
{
    public bool             freeRevivalItem = false;
    public Model            model;
    public string           PlayerName { get; set; }
    public int              Rank       { get; set; }
    private        PlayerHead playerHead;
    
    public         bool isPlayer = false;
    /// <summary>
    /// With no held ball the size counts as 0, so shooting needs a ball of at least 0.6;
    /// SetSnowBall builds one at exactly that size so it can fire at once.
    /// </summary>
    public bool CannotShoot()
    {
        return (heldBall != null ? heldBall.Size : 0f) < 0.6f;
    }
    
    [SerializeField] private SnowBall snowBallPrefab;
    [SerializeField] public  GameObject snowBallHoldPos;
    
    
    [SerializeField] public  float MoveSensitivity   = 1f;
    [SerializeField] public  float RotateSensitivity = 1f;
    [SerializeField] private float DefScale = 1f;
    public  bool isDead { get; private set; } = false;
    public BreakablePart CurrentBreakablePart { get => currentBreakablePart; set => currentBreakablePart = value; }

    [SerializeField] private RescueArm RescueObject;

    public SnowBall heldBall { get; private set; }

    public void Shoot(bool playSound = false)
    {
        if(CannotShoot()) return;
        
        if (playSound)
        {
            GameAudioManager.Instance.playShootAudio();
        }
        
        // Shoot always queues a new ball after firing; if the shot was skipped during CountDown,
        // the queued coroutine ends because a ball is still held.
        ShootSnowBall();
        MakeSnowBall();
    }

    public int killCount { get; private set; } = 0;

    public BallHolderController lastBlowPlayer { get; private set; }

    public event Action             OnDead;
    public event Action<Vector3>    OnJumping;
    public event Action             OnLanding;
    public event Action<int>        OnKillPlayer;
    public event Action             OnHitSnowballToSnowball;
    public event Action             OnHitSnowballToPlayer;
    public event Action             OnHitByPlayerAction;
    public event Action             OnHitBySnowballAction;

    private BreakablePart currentBreakablePart;

    private Rigidbody rigid;
    
    private bool        isStanding = true;
    private bool        isRescued  = false;

    private void Start()
    {
        playerHead = GetComponentInChildren<PlayerHead>();
        if( playerHead != null)
        {
            playerHead.player = this;
        }
        rigid = GetComponent<Rigidbody>();
        onGroundConditionLayerMask = LayerMask.GetMask("FieldCollider");
        StateManager.CountDown.OnStart.Subscribe(_ =>
        {
            Init();
        }).AddTo(this);

        // The handler runs on the killer, and its argument is the victim's killCount plus one:
        // killing a victim with 2 kills adds 3 * 0.45 = 1.35 to the scale over 0.3 s. Incrementing
        // the parameter changes only the local copy. After the tween the body is raised by 0.01.
        OnKillPlayer += (enemyKillCount) =>
        {
            killCount += 1;
            enemyKillCount += 1;
            transform.DOScale(transform.localScale.x + enemyKillCount * 0.45f, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                transform.position += new Vector3(0f, 0.01f,0);
            });
        };

        StateManager.Back.OnStart.Subscribe(_ =>
        {
            try
            {
                if (heldBall != null 
                    && heldBall.gameObject.activeSelf)
                {
                    // From pool → active gameObject は Returnで非アクティブにするのでActiveの場合は未管理
                    // Removeするのは呼び出し側で処理する、SnowBallPool.Return()
                    SingletonMonoBehaviour<PoolManager>.Instance.snowballPool.Return(heldBall);
                    heldBall = null;
                }
            
                // The coroutine is stopped only while alive, and snowballMakingReserve refers only
                // to the latest MakeSnowBall call.
                if (isDead == false 
                    && snowballMakingReserve != null)
                {
                    StopCoroutine(snowballMakingReserve);
                }
            }
            catch (Exception)
            {
            }
        }).AddTo(this);
    }

    /// <summary>
    /// Reached from the DeadArea trigger and from the fall check; the isDead guard turns repeated
    /// calls into no-ops. A spare life is spent on a rescue instead of a death.
    /// </summary>
    private void OnEnterDeadArea()
    {
        Debug.Log("enter dead area name:"+name);
        if (isDead)
        {
            return;
        }

        if (LifeCount > 0)
        {
            if (freeRevivalItem)
            {
                SingletonMonoBehaviour<MessagePopup>.Instance.ShowMessage(Lang.Instance.translate("新手礼物:免费救援一次!"));
            }

            --LifeCount;
            
            // isRescued blocks UpdatePosition and DropPositionCheck while kinematic tweens carry
            // the body to x 0, z 0, y 4 over 2 s after a 0.3 s delay; completion of the Y tween
            // restores physics.
            isRescued = true;
            rigid.isKinematic = true;
            transform.DOMoveX(0, 2).SetEase(Ease.InOutQuint).SetDelay(0.3f);
            transform.DOMoveZ(0, 2).SetEase(Ease.InOutQuint).SetDelay(0.3f);
            transform.DOMoveY(4, 2).SetEase(Ease.OutQuad).SetDelay(0.3f).OnComplete(() =>
            {
                rigid.isKinematic = false;
                isRescued  = false;
                RescueObject.Bye();
            });
            
            RescueObject.Rescue();
            return;
        }

        // With no lives left, the last player who hit this one gets the kill and receives this
        // player's killCount. The kill feed reads the killer's count after its Start-registered
        // handler has raised it.
        if (lastBlowPlayer != null)
        {
            lastBlowPlayer.OnKillPlayer?.Invoke(killCount);
            SingletonMonoBehaviour<InGameUI>.Instance.OnKillHappen(lastBlowPlayer.PlayerName, PlayerName, lastBlowPlayer.isPlayer, lastBlowPlayer.killCount);
        }
        isDead = true;
        OnDead?.Invoke();
    }
    
    /// <summary>
    /// Backup for a missed DeadArea trigger: a local height below -10 counts as falling out. It is
    /// skipped while dead or while being rescued.
    /// </summary>
    private void DropPositionCheck()
    {
        if (!isDead && !isRescued && transform.localPosition.y < -10)
        {
            OnEnterDeadArea();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("DeadArea"))
        {
            OnEnterDeadArea();   
        }

        // When two players touch, this one is pushed away along the offset from the other, so the
        // push grows with the distance between their centres.
        if (other.gameObject.CompareTag("Player"))
        {
            var dir = transform.position - other.transform.position;
            rigid.AddForce(dir * 100, ForceMode.Acceleration);
        }
    }

    public int LifeCount { get; set; }

    /// <summary>
    /// Ground state is refreshed first so that movement and the ball creation started on landing
    /// see this step's contact; the fall check runs after the move.
    /// </summary>
    public void _FixedUpdate()
    {
        UpdateStatus();
        UpdatePosition();
        DropPositionCheck();
    }
    


    public void SetSnowBall()
    {
        MakeSnowBall(0.6f, 0.5f);
    }
    

    [SerializeField] private ISnowBallInput input;
    
    private Rigidbody onGroundCol;
    private int       onGroundConditionLayerMask;


    /// <summary>
    /// Puts the character at the origin facing yaw 135 and resets its scale to DefScale, which
    /// discards growth from kills.
    /// </summary>
    public void initAttitude()
    {
        transform.position   = Vector3.zero;
        transform.rotation   = Quaternion.Euler(0, 135, 0);
        transform.localScale = Vector3.one * DefScale;
    }
    

    private void Init()
    {
        isStanding = true;
        isDead     = false;
        killCount  = 0;
    }

    private void UpdateStatus()
    {
        RaycastHit hit;
        // The ray starts 0.1 above the pivot and reaches down 0.2, so only FieldCollider ground
        // within 0.1 below the pivot counts as standing.
        var isStandingOnGround = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, 0.2f, onGroundConditionLayerMask);
        if (isStandingOnGround)
        {
            // BreakablePart
            var breakable = hit.transform.GetComponent<BreakablePart>();
            if (breakable != null && breakable.breaked)
            {
                Debug.Log("standing upon breakable part!");
            }

            // Set only when the ray hits: it becomes null when the ground has no BreakablePart,
            // and it keeps its last value while airborne.
            currentBreakablePart = breakable;
        }

        // Landing edge: this fires once, on the step that goes from airborne to standing, and
        // starts a ball if none is held.
        if (isStandingOnGround && !isStanding)
        {
            OnLanding?.Invoke();
            if (heldBall == null)
            {
                MakeSnowBall();
            }
        }

        isStanding = isStandingOnGround;
    }

    private void UpdatePosition()
    {
        if (isRescued) return;
        
        // The speed factor is 2 with no ball and falls toward 1 as the ball grows: size 0.2 gives
        // 0.2 / 0.4 + 1 = 1.5, and size 1.8 gives 1.1.
        var speedPercent = 2f;
        if (heldBall != null)
        {
            speedPercent = 0.2f / (0.2f + heldBall.Size) + 1;
        }
        
        var direction = input.Direction;
        // Squares x and y but keeps their sign, so 0.5 becomes 0.25 and -0.5 becomes -0.25, which
        // makes small deflections move finely; z is left as read.
        direction.x = Mathf.Abs(direction.x) * direction.x;
        direction.y = Mathf.Abs(direction.y) * direction.y;

        if (direction.magnitude > 0f)
        {
            // RotateSensitivity is the Slerp fraction: 1 turns straight to the input, and smaller
            // values turn partway each step. Movement follows the turned forward vector, not the
            // raw input.
            var fwd = Vector3.Slerp(transform.forward, direction, RotateSensitivity);
            var newRotation = Quaternion.LookRotation(fwd, Vector3.up);
            rigid.MoveRotation(newRotation);

            var oldPosition = transform.position;

            // The step length also grows with scale: a localScale.x of 2 gives (2 - 1) * 0.2 + 1 =
            // 1.2 times the base.
            rigid.MovePosition(rigid.position  // old position
                               + speedPercent * MoveSensitivity * fwd *  // direction
                               ((transform.localScale.x - 1) * 0.2f + 1));

            if (heldBall != null)
            {
                // The ball grows by how far rigid.position changed across the move, weighted by
                // scale: at scale 2, a change of 1 feeds 1.5 to UpdateSize.
                oldPosition = rigid.position - oldPosition;
                heldBall.UpdateSize(oldPosition.magnitude * ((transform.localScale.x - 1) * 0.5f + 1));
            }
        }
    }
    
    /// <summary>
    /// Holds only the most recent coroutine; earlier ones that are still running are not tracked.
    /// </summary>
    private Coroutine snowballMakingReserve = null;
    private void MakeSnowBall(float size = 0f, float delayTime = 0.5f)
    {
            snowballMakingReserve = StartCoroutine(_MakeSnowBall(size, delayTime));
    }

    /// <summary>
    /// After the delay it waits for ground contact, then gives up if a ball is already held or the
    /// state is Title, SkinUI or SettingUI. Overlapping requests therefore leave at most one held
    /// ball.
    /// </summary>
    private System.Collections.IEnumerator _MakeSnowBall(float size, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        yield return new WaitUntil(() => isStanding);
        if (heldBall != null) yield break;
        if(SingletonMonoBehaviour<StateManager>.Instance.NowStateIs(StateManager.Title)) yield break;
        if (SingletonMonoBehaviour<StateManager>.Instance.NowStateIs(StateManager.SkinUI)) yield break;
        if (SingletonMonoBehaviour<StateManager>.Instance.NowStateIs(StateManager.SettingUI)) yield break;
        heldBall = SingletonMonoBehaviour<PoolManager>.Instance.snowballPool.Rent();
        heldBall.Init(this, snowBallHoldPos.transform, size, model.ballAnchorOffset);
        
        heldBall.SizeUpRatio = 0.2f;
        // Registers the new ball with the rule controller; OnDestroyOwnsBall removes it again
        // through DestroySnowBall.
        SingletonMonoBehaviour<GameRuleController>.Instance.AddSnowBall(heldBall);
        
    }

    private void ShootSnowBall()
    {
        // Does nothing during CountDown or with no ball. Releasing gives the ball the current
        // facing, turns on its gravity, raises its growth ratio from 0.2 to 0.3, detaches it and
        // stops tracking it as heldBall.
        if(SingletonMonoBehaviour<StateManager>.Instance.NowStateIs(StateManager.CountDown)) return;

        if (heldBall == null) return;

        heldBall.AccelDirection = transform.forward.normalized;
        heldBall.GetComponent<Rigidbody>().useGravity = true;
        heldBall.SizeUpRatio = 0.3f;
        heldBall.HolderAnchor = null;
        heldBall = null;
    }
    
    public void OnDestroyOwnsBall(SnowBall destroiedBall)
    {
        // Every destroyed ball is reported to the rule controller, but a replacement starts only
        // when the destroyed ball is the one this character holds.
        SingletonMonoBehaviour<GameRuleController>.Instance.DestroySnowBall(destroiedBall);

        if (heldBall == null) return;
        if (heldBall != destroiedBall) return;

        heldBall = null;
        
        MakeSnowBall();
    }

    public void OnHitByPlayer(Vector3 shotDir, BallHolderController blowPlayer)
    {
        Hit(shotDir);
        SingletonMonoBehaviour<PoolManager>.Instance.blowEffectPool.Rent().Play(duration:1.6f, pool:SingletonMonoBehaviour<PoolManager>.Instance.blowEffectPool, transform);
        this.lastBlowPlayer = blowPlayer;
        OnHitByPlayerAction?.Invoke();
    }
    
    public void Hit(Vector3 shotDir)
    {
        rigid.AddForce(shotDir, ForceMode.Acceleration);
    }

    public ISnowBallInput Input { get=>input; set => input = value; }

    public void OnHitBySnowBall(Vector3 shotDir, float snowballSize, BallHolderController blowPlayer)
    {
        // Balls smaller than 40% of this character's X scale are ignored, so at scale 2 a ball
        // needs size 0.8 to push it.
        if (snowballSize < transform.localScale.x * 0.4f) return;
        
        rigid.AddForce(shotDir, ForceMode.Acceleration);
        OnJumping?.Invoke(shotDir);
        SingletonMonoBehaviour<PoolManager>.Instance.blowEffectPool.Rent().Play(duration: 1.6f, pool:SingletonMonoBehaviour<PoolManager>.Instance.blowEffectPool, transform);

        if (heldBall != null)
        {
            // heldBall is cleared before Crash, so a later OnDestroyOwnsBall for this ball finds
            // no match and starts no second replacement. The rebuild waits 1.5 s instead of 0.5 s.
            var destroyingBall = heldBall;
            heldBall = null;
            destroyingBall.Crash();
            MakeSnowBall(delayTime: 1.5f);
        }

        // Both hit paths record the attacker, so whoever hit last before a fatal fall gets the
        // kill.
        this.lastBlowPlayer = blowPlayer;
        OnHitBySnowballAction?.Invoke();
    }


    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void HitSnowballToSnowball()
    {
        OnHitSnowballToSnowball?.Invoke();
    }

    public void HitSnowballToEnemy()
    {
        OnHitSnowballToPlayer?.Invoke();
    }
}
