using UnityEngine;

namespace BELVONO.Scenarios
{
    /// <summary>
    /// Extra behaviour of the Task on the same object: set up and started when the task starts,
    /// stopped when it completes.
    /// </summary>
    public abstract class AddOn : MonoBehaviour
    {
        public virtual void SetupAddOn()
        {
        }

        public virtual void StartAddOn()
        {
        }

        public virtual void StopAddOn()
        {
        }
    }
}
