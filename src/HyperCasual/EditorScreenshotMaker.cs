/*
 * Empty component that runs in edit mode; it has no fields or behavior.
 */
using UnityEngine;

namespace HyperCasual
{
	[ExecuteInEditMode]
    public class EditorScreenshotMaker : MonoBehaviour
    {

    }
}
