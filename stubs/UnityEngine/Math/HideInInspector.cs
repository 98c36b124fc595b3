// Stand-in for UnityEngine.HideInInspector: hides a member from the inspector; no effect here.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
