// Stand-in for UnityEngine.SerializeField: marks a private field as inspector state (copied by Instantiate).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
