/*
 * Draws an arrow for the input's current Direction. The rig is rotated to the direction's angle in
 * the X-Z plane, and the arrow is pushed along it by the direction's length times half the rig's
 * width.
 */
using UnityEngine;

    public class SwipeControllerView : MonoBehaviour
    {
        [SerializeField] ISnowBallInput input;
        [SerializeField] RectTransform arrawRig;
        [SerializeField] RectTransform arraw;

        void Update()
        {
            var dir = input.Direction;
            var angle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
            // For Direction (0,0,1) the angle is 90 and the arrow sits at half the rig width;
            // lengths above 1 place it beyond the rig's edge.
            var len = dir.magnitude * arrawRig.rect.width * 0.5f;

            // With zero input the arrow is parked at the rig centre and the rig points up at 90
            // degrees.
            if (dir.magnitude <= 0)
            {
                angle = 90;
                len = 0;
            }
            
            arrawRig.rotation = Quaternion.Euler(0, 0, angle);
            arraw.localPosition = new Vector3(len, 0, 0);
        }
    }
