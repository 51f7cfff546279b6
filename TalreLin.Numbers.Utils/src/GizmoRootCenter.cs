/*
 * Declares a component type with no fields or methods of its own.
 */
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class GizmoRootCenter : MonoBehaviour
    {
    }
}
