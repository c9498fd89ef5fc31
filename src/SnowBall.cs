/*
 * Moves, grows and breaks a pooled snowball. While HolderAnchor is set, the ball is pinned to it
 * every physics step. AccelDirection then pushes it along, and the distance travelled feeds both
 * UpdateSize and the visual spin in RollModel. Collisions decide the ball's fate: against other
 * snowballs by relative size, against a player by knocking them back, and in the dead area by
 * breaking. Crash and Bound notify the owning BallHolderController, and Crash returns the ball to
 * the pool, where OnEnable clears its physics state for the next rent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;
using HyperCasual;

public class SnowBall : MonoBehaviour
{
    [SerializeField]private Transform mainCamera;
    [SerializeField] private Transform modelTransform;

    /// <summary>
    /// Distance added per physics step along AccelDirection.
    /// </summary>
    [SerializeField] private float speed = 0.28f;

    public Transform HolderAnchor;
    public Vector3 ballAnchorOffset;
    private Vector3 prevPos;

    public float SizeUpRatio { get; set; }

    public Vector3 AccelDirection { get; set; }

    public float Size { get; set; }

    public BallHolderController owner { get; private set; }

    private Rigidbody rigid;

    /// <summary>
    /// Guards the title-state subscription so a reused pooled ball subscribes only once.
    /// </summary>
    private bool isInited = false;

    private void OnEnable()
    {
        if(!isInited) {
            isInited = true;

            StateManager.Title.OnStart.Subscribe(_ => {
                // Balls still out when the game returns to the title go back to the pool.
                if(gameObject.activeSelf)
                    SingletonMonoBehaviour<PoolManager>.Instance.snowballPool.Return(this);
            });
        }

        prevPos = transform.position;
        if(rigid == null) {
            rigid = GetComponent<Rigidbody>();
        }

        // Clears motion left over from the previous use of this pooled object.
        AccelDirection = Vector3.zero;
        rigid.useGravity = false;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    private void FixedUpdate()
    {
        UpdateRolling();
        RollModel();
    }

    public void Init(BallHolderController owner, Transform anchor, float size, Vector3 snowballAnchorOffset)
    {
        this.owner = owner;
        this.ballAnchorOffset = snowballAnchorOffset;
        Move(anchor);
        prevPos = anchor.position;
        Size = size;
        transform.localScale = Vector3.one * size;
        HolderAnchor = anchor;
    }

    //雪玉のサイズによる判定
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("SnowBall"))
        {
            OnHitSnowBall(collision.gameObject.GetComponent<SnowBall>(), collision);
        }
        else if (collision.gameObject.CompareTag("Player"))
        {
            OnHitPlayer(Size, collision.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("DeadArea"))
        {
            OnExitField();
        }
    }

    public void Move(Transform holder)
    {
        // The offset is added in the holder's parent space, so it turns with the parent; the
        // holder must have a parent.
        transform.position = holder.parent.TransformPoint(holder.localPosition + this.ballAnchorOffset);
        transform.rotation = holder.rotation;
    }

    private void UpdateRolling()
    {
        // Recorded before both moves, so RollModel spins the model by the total distance of this
        // step.
        prevPos = transform.position;
        if(HolderAnchor != null)
        {
            Move(HolderAnchor);
        }

        // A zero direction means the ball only follows its anchor and does not grow.
        if(AccelDirection.magnitude <= 0) return;

        Vector3 newPos = transform.position + AccelDirection * speed;
        Vector3 movement = newPos - transform.position;
        transform.position = newPos;
        UpdateSize(movement.magnitude);
    }

    public void UpdateSize(float distance)
    {
        // Growth slows as the ball gets bigger, and the +0.1 keeps the divisor above zero: Size 1,
        // SizeUpRatio 0.5 and distance 0.28 add 0.14 / 1.1 ≈ 0.127.
        Size += SizeUpRatio * distance / (Size + 0.1f);
        transform.localScale = new Vector3(Size, Size, Size);
    }

    private void RollModel()
    {
        Vector3 movement = transform.position - prevPos;
        // Uses the horizontal axis perpendicular to the motion, so the model rolls forward; the
        // angle in degrees shrinks as Size grows.
        Vector3 rotateAxis = Vector3.Cross(Vector3.up, movement.normalized);
        modelTransform.Rotate(
            rotateAxis, movement.magnitude * 140 / Size, Space.World
        );
    }

    private void OnHitSnowBall(SnowBall otherBall, Collision collision)
    {
        if (SingletonMonoBehaviour<SettingManager>.Instance.EnableSnowballBounce)
        {
            float bigSizeRate = 1.5f;
            // Ratio mode: a ball more than 1.5 times bigger wins. Sizes 2 and 3.2 give a ratio of
            // 1.6, so the size-2 ball breaks while the bigger one does nothing here, and closer
            // sizes bounce.
            if (otherBall.Size / Size  > bigSizeRate)
            {
                AttackedDirectlyBySnowball();
            }
            else if (Size / otherBall.Size > bigSizeRate)
            {
            }
            else
            {
                Bound(collision);
            }
        }
        else
        {
            float sameSizeRange = 0.2f;
            // Difference mode: 1.0 against 1.3 gives -0.3, so this ball breaks while the other,
            // seeing +0.3, survives. Within 0.2 this ball also breaks, as does the other in its
            // own handler.
            if (Size - otherBall.Size < -sameSizeRange)
            {
                AttackedDirectlyBySnowball();
            }
            else if (Size - otherBall.Size > sameSizeRange)
            {
            }
            else
            {
                AttackedDirectlyBySnowball();
            }
        }
    }

    private void OnHitPlayer(float size, GameObject player)
    {
        Debug.Log("SnowBall_OnHitPlayer=============");
        // Without a player or an owner no knockback can be credited, so the ball just breaks.
        if (player == null || owner == null)
        {
            Crash();
            return;
        }

        // A ball touching its own holder is ignored.
        if(player.Equals(owner.gameObject))
        {
            return;
        }
        // Direction runs from a point half a unit ahead of the ball to the player.
        Vector3 power = player.transform.position - (transform.position + transform.forward * 0.5f);

        power = power.normalized;
        // Lift comes from the horizontal part: for direction (1, 0, 0), y becomes 0.7 and power
        // becomes (750, 525, 0), which size 1 doubles to (1500, 1050, 0).
        power.y = Mathf.Abs(power.x) + Mathf.Abs(power.z);
        power.y *= 0.7f;
        power *= 750;

        Vector3 finalPower = (1 + size) * power;

        player.GetComponent<BallHolderController>().OnHitBySnowBall(finalPower, Size, owner);
        owner.HitSnowballToEnemy();
        Crash();
    }

    private void OnExitField()
    {
        Crash();
    }

    public void AttackedDirectlyBySnowball()
    {
        if (owner != null)
        {
            // Crash below also reports the ball to the owner.
            owner.OnDestroyOwnsBall(this);
        }

        Crash();
    }

    public void Crash()
    {
        var crashParticle = SingletonMonoBehaviour<PoolManager>.Instance.crashEffectPool.Rent();
        crashParticle.transform.position = transform.GetChild(0).position - mainCamera.transform.forward;
        crashParticle.transform.localScale = transform.localScale * 0.3f;
        crashParticle.Play(0.7f, SingletonMonoBehaviour<PoolManager>.Instance.crashEffectPool);

        SingletonMonoBehaviour<PoolManager>.Instance.snowballPool.Return(this);

        if(owner != null)
        {
            owner.OnDestroyOwnsBall(this);
        }

        // Cleared last so the pooled ball starts without an owner until Init sets a new one.
        owner = null;
    }

    public void Bound(Collision collision)
    {
        // Pushes away from the other ball horizontally and upward: a relative velocity of (-2, 0,
        // 0) gives (1, 1.3, 0) × 400 = (400, 520, 0).
        Vector3 power = -collision.relativeVelocity;
        power.y = 0;
        power = power.normalized;

        power.y = 1.3f;
        rigid.AddForce(power * 400, ForceMode.Acceleration);

        // A nearly stopped ball takes the push as its direction, so the reflection below has a
        // direction to turn.
        if (AccelDirection.magnitude < 0.1f)
        {
            AccelDirection = power;
        }

        // From here the ball flies freely under gravity.
        rigid.useGravity = true;

        AccelDirection = Vector3.Reflect(AccelDirection, collision.contacts[0].normal);

        if(owner != null)
        {
            owner.OnDestroyOwnsBall(this);
        }
        // Without an anchor, UpdateRolling stops pinning the ball to its holder.
        HolderAnchor = null;

        var crashParticle = SingletonMonoBehaviour<PoolManager>.Instance.crashEffectPool.Rent();
        // The effect is pulled toward the camera by the ball's scale, so a bigger ball keeps the
        // effect in front of it.
        crashParticle.transform.position = transform.GetChild(0).position - mainCamera.transform.forward * transform.localScale.x;
        crashParticle.transform.localScale = transform.localScale * 0.3f;
        crashParticle.Play(0.7f, SingletonMonoBehaviour<PoolManager>.Instance.crashEffectPool);
    }
}
