/*
 * Stores a movement direction capped at length one: (3,0,4) becomes (0.6,0,0.8), while shorter
 * vectors stay unchanged.
 */
using UnityEngine;

public class ISnowBallInput : MonoBehaviour
{
    private Vector3 direction;
    public Vector3 Direction
    {
        get
        {
            return direction;
        }
        set
        {
            direction = value;
            if (direction.magnitude > 1.0f)
            {
                direction = direction.normalized;
            }
        }
    }
}
