// Stand-in for Unity's Animator (no Unity here): nothing animates; Play records the state asked for.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// Stand-in only: the state last given to Play (null before any).
        public string CurrentState { get; private set; }

        public void Play(string stateName) { CurrentState = stateName; }
    }
}
