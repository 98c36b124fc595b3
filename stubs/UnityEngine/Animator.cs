// Stand-in for Unity's Animator: accepts Play and SetTrigger; no animation runs.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
    }
}
