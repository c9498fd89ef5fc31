/*
 * Keeps the camera on a fixed line from its target and moves it out as the target grows, so larger
 * characters stay framed.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class CameraRig : MonoBehaviour
{
    [SerializeField] private float ratioBySize = 1f;
    [SerializeField] private Transform Target;
    private                  Vector3   defaultDir;
    private                  float     defaultDistance;
    private                  float     currentDistance;
    // Start is called before the first frame update
    void Start()
    {
        defaultDir      = transform.position - Target.position;
        // Assumes the target has scale 1 at Start: dividing by (1 + ratioBySize) lets FixedUpdate
        // reproduce the starting distance at that scale.
        defaultDistance = defaultDir.magnitude / (1 + ratioBySize);
        defaultDir      = defaultDir.normalized;
        currentDistance = defaultDistance;
    }

    void FixedUpdate()
    {
        // With ratioBySize 1, scale 1 gives 2 * defaultDistance, which is the starting distance,
        // and scale 3 gives 4 * defaultDistance, which is twice as far.
        currentDistance   = defaultDistance *  (1 + (ratioBySize * Target.localScale.x));
        transform.position = Target.position + defaultDir * currentDistance;
    }

    public void ChangeTarget(Transform newTarget)
    {
        Target = newTarget;
    }
}
