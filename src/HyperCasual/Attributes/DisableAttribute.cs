/*
 * Marks a serialized field to be shown read-only in the inspector.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class DisableAttribute : PropertyAttribute
    {
    }
}
