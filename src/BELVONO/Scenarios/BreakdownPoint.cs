using UnityEngine;

namespace BELVONO.Scenarios
{
    /// <summary>
    /// A thing in the scene that can be broken. Name is the object's name.
    /// </summary>
    public abstract class BreakdownPoint : MonoBehaviour, IBreakdownEntry
    {
        [SerializeField] [UniqueIdentifier] private string uuid;

        public string Uuid => uuid;
        public string Name => name;
        public bool IsBroken { get; private set; }

        public virtual void SetBroken(bool isBroken)
        {
            IsBroken = isBroken;

            if (isBroken)
            {
                SetupBroken();
            }
            else
            {
                SetupDefault();
            }
        }

        public virtual void SetupDefault()
        {
        }

        public virtual void SetupBroken()
        {
        }
    }
}
