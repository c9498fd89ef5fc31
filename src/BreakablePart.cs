/*
 * Marks one indexed piece of a Field, finding its "center" child on Awake for position queries. It
 * links to the piece with the next index, wrapping to the field's MainPart when none exists.
 */
using UnityEngine;

public class BreakablePart : MonoBehaviour
{
    public Field field;
    public bool breaked;
    public int index;

    private Transform center;
    
    private void Awake()
    {
        center = transform.Find("center");
    }

    public BreakablePart GetNext()
    {
        BreakablePart nextBreakablePart = field.GetPartByIndex(index + 1);
        if (nextBreakablePart == null)
        {
            nextBreakablePart = field.MainPart;
        }

        return nextBreakablePart;
    }

    public Vector3 GetCenterPosition()
    {
        return center.position;
    }
    
}
