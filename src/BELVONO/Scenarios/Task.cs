using System;
using UnityEngine;

namespace BELVONO.Scenarios
{
    /// <summary>
    /// A scenario step with progress 0..1. It starts itself: its add-ons are set up and started,
    /// then StartProcess runs. Each frame while running, a holding FailCondition on this object
    /// fails the task for good; otherwise UpdateProcess runs. Reaching 1 completes the task and
    /// stops its add-ons.
    /// </summary>
    public abstract class Task : MonoBehaviour
    {
        public enum TaskState { Waiting, Running, Completed, Failed }

        public event Action OnComplete;
        public event Action OnFail;

        public TaskState State { get; private set; }
        public float Progress { get; private set; }
        public bool IsCompleted => State == TaskState.Completed;

        private AddOn[] addOns;
        private FailCondition[] failConditions;

        private void Start()
        {
            addOns = GetComponents<AddOn>();
            failConditions = GetComponents<FailCondition>();

            foreach (AddOn addOn in addOns)
            {
                addOn.SetupAddOn();
            }

            foreach (AddOn addOn in addOns)
            {
                addOn.StartAddOn();
            }

            State = TaskState.Running;
            StartProcess();
        }

        private void Update()
        {
            if (State != TaskState.Running)
            {
                return;
            }

            foreach (FailCondition failCondition in failConditions)
            {
                if (failCondition.CheckCondition())
                {
                    // Failing ends the task without stopping its add-ons: StopAddOn means completion.
                    State = TaskState.Failed;
                    OnFail?.Invoke();
                    return;
                }
            }

            UpdateProcess();
        }

        public virtual void StartProcess()
        {
        }

        public virtual void UpdateProcess()
        {
        }

        protected void SetProgress(float progress)
        {
            Progress = Mathf.Clamp01(progress);

            if (Progress >= 1f && State == TaskState.Running)
            {
                Complete();
            }
        }

        protected void IncreaseProgress(float amount)
        {
            SetProgress(Progress + amount);
        }

        /// <summary>
        /// Progress falls back to the start, so the required time must be spent in one go.
        /// </summary>
        protected void DecreaseProgress()
        {
            SetProgress(0f);
        }

        protected void FullfillProgress()
        {
            SetProgress(1f);
        }

        private void Complete()
        {
            State = TaskState.Completed;

            foreach (AddOn addOn in addOns)
            {
                addOn.StopAddOn();
            }

            OnComplete?.Invoke();
        }
    }
}
