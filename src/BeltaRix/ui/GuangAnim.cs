/*
 * Spins this object about its local Z axis at 60 degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace BeltaRix.ui
{
    public class GuangAnim:MonoBehaviour
        
        
    {

        // 每帧刷新执行
        void Update () {
    
    
        this.transform.Rotate(0, 0, 60 * Time.deltaTime);
        }
    }
}
