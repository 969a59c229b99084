using UnityEngine;

namespace BELVONO.Scenarios
{
    /// <summary>
    /// Checked each frame by the running Task on the same object; true fails the task.
    /// </summary>
    public abstract class FailCondition : MonoBehaviour
    {
        public abstract bool CheckCondition();
    }
}
