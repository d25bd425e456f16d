// Stand-in for MalbersAnimations (Animal, MFreeLookCamera), written from the game's callers.
using UnityEngine;

namespace MalbersAnimations
{
    public class Animal : MonoBehaviour
    {
        // The id of the last SetAction call (0 before any).
        public int LastAction { get; set; }

        public virtual void SetAction(int ID)
        {
            LastAction = ID;
        }
    }

    public class MFreeLookCamera : MonoBehaviour
    {
        // Static because the caller uses it as a static field.
        public static Transform m_Target;
    }
}
