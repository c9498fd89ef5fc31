/*
 * Drives one AI character by writing a steering direction into its input wrapper. A timer
 * periodically picks a new behaviour, and shooting is checked either on that tick or every frame,
 * depending on the configured AI rule type. Every frame, downward raycasts against the field layer
 * correct the direction so the character turns before running off the ground. Subclasses override
 * UpdateAiStatus and ThoughtShooting. Init must run before Update because both use the stored
 * input and character.
 */
using UnityEngine;

public class AIControllerRandomWalk {
    protected AIInputWrapper input;
    protected float timer;
    protected BallHolderController character;
    private int layerMask;


    public float UpdateIntervalTime { get; set; } = 2f;

    /// <summary>
    /// Stores the collaborators and randomizes the first decision delay to 1 to 2.5 seconds.
    /// </summary>
    public virtual void Init(AIInputWrapper input, BallHolderController character, int layerMask) {
        this.input = input;
        this.character = character;
        this.layerMask = layerMask;

        UpdateIntervalTime = Random.Range(1, 2.5f);
    }

    public virtual void Update() {
        timer += Time.deltaTime;
        if (timer >= UpdateIntervalTime) {
            // Subtracting instead of zeroing keeps the overshoot. For example, with a 2 second
            // interval and a timer of 2.1, 0.1 seconds carries into the next interval.
            timer -= UpdateIntervalTime;
            UpdateAiStatus();

            // Rule type 1 considers shooting only at a decision tick, and rule type 2 below
            // considers it every frame. Any other value never shoots from here.
            if (ConfigManager.Instance.GetAiRuleType() == 1) {
                ThoughtShooting();
            }
        }

        if (ConfigManager.Instance.GetAiRuleType() == 2) {
            ThoughtShooting();
        }

        AvoidFalling();
    }

    protected virtual void UpdateAiStatus() {
        UpdateIntervalTime = Random.Range(0.7f, 2.5f);
        // Random heading on the ground plane, normalized and then scaled by a speed factor between
        // 0.2 and 1.
        input.Direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized *
                          Random.Range(0.2f, 1f);
    }
    

    private readonly Quaternion leftTurn = Quaternion.Euler(0, 5, 0);
    private Quaternion rightTurn = Quaternion.Euler(0, -5, 0);

    /// <summary>
    /// Casts short downward rays from a point 2 units ahead: one a further 3 units ahead, and one 3
    /// units to each side along the transform's right rather than the move direction. A ray counts
    /// only if it hits the masked layer within 1 unit, which reaches half a unit below the
    /// character's origin.
    /// </summary>
    protected void AvoidFalling() {
        if (input.Direction.magnitude <= 0) {
            return;
        }

        var dir = input.Direction.normalized;

        var checkPos = input.transform.position + Vector3.up * 0.5f + dir * 2;

        RaycastHit hit;

        var frontOutside = Physics.Raycast(checkPos + dir * 3, Vector3.down, out hit, 1f, layerMask);
        var left = Physics.Raycast(checkPos - input.transform.right * 3, Vector3.down, out hit, 1f, layerMask);
        var right = Physics.Raycast(checkPos + input.transform.right * 3, Vector3.down, out hit, 1f, layerMask);


        // When no short probe finds ground, it probes farther out: 10 units ahead and 6 to each
        // side, with 10-unit rays. If still nothing is hit it turns 90 degrees; if exactly one
        // side hits, it nudges 5 degrees.
        if (!frontOutside && !left && !right) {
            checkPos = checkPos + dir * 5;

            var posOutside = Physics.Raycast(checkPos + dir * 3, Vector3.down, out hit, 10f, layerMask);
            var leftOutside =
                Physics.Raycast(checkPos - input.transform.right * 6, Vector3.down, out hit, 10f, layerMask);
            var rightOutside =
                Physics.Raycast(checkPos + input.transform.right * 6, Vector3.down, out hit, 10f, layerMask);
            if (!posOutside && !leftOutside && !rightOutside) {
                input.Direction = Quaternion.Euler(0, 90, 0) * input.Direction;
            } else if (leftOutside ^ rightOutside) {
                if (leftOutside) {
                    input.Direction = leftTurn * input.Direction;
                }

                if (rightOutside) {
                    input.Direction = rightTurn * input.Direction;
                }
            }
        }
        else {
            // Ground at a side but none ahead: swapping x and z with a random sign turns 90
            // degrees either way, so (1,0,0) becomes (0,0,1) or (0,0,-1). Zeroing the timer
            // postpones the next re-decision by a full interval.
            if (frontOutside == false) {
                var b = Random.value < 0.5f;
                var vector3 = input.Direction;
                float tmp = vector3.x;
                vector3.x = (b ? -1 : 1) * vector3.z;
                vector3.z = (b ? 1 : -1) * tmp;
                input.Direction = vector3;
                timer = 0;
            }

            // Exactly one side found ground, so it rotates 5 degrees about Y: +5 when only the
            // right probe hit, -5 when only the left one did.
            if (left != right) {
                if (left == false) {
                    input.Direction = leftTurn * input.Direction;
                }
                else {
                    input.Direction = rightTurn * input.Direction;
                }
            }
        }

        Debug.DrawLine(checkPos + dir * 3, checkPos + dir * 3 + Vector3.down, Color.red);
        Debug.DrawLine(checkPos - input.transform.right * 3, checkPos - input.transform.right * 3 + Vector3.down,
            Color.red);
        Debug.DrawLine(checkPos + input.transform.right * 3, checkPos + input.transform.right * 3 + Vector3.down,
            Color.red);
    }

    protected virtual void ThoughtShooting() {
        var hand = character.heldBall;

        if (hand == null) {
            return;
        }

        // The threshold is drawn from 1 to 2.5, so a ball over 2.5 always shoots and one of size 1
        // or less never does.
        if (hand.Size > Random.Range(1f, 2.5f)) {
            character.Shoot();
        }
    }
}
