using UnityEngine;

/// <summary>
/// Base for queued tasks: the brain calls Initialize once, then StartTask, and a task calls
/// ReportTaskDone when finished.
/// </summary>
public class AiTask : MonoBehaviour 
{
    public bool OnlyRunOnce;

    protected AiBrain brain;
    protected bool isTaskRunning;

    private bool hasBeenRunOnce;

    public bool HasBeenRunOnce { get { return hasBeenRunOnce; } }

	public virtual void Initialize(AiBrain brain) 
    {
        this.brain = brain;
    }


    public virtual void StartTask()
    {
        isTaskRunning = true;
        enabled = true;
    }

    public virtual void EndTask()
    {
        isTaskRunning = false;
        enabled = false;
    }

    protected void ReportTaskDone()
    {
        isTaskRunning = false;
        enabled = false;
        // Checked by the brain when rebuilding the queue to skip OnlyRunOnce tasks, so it is set
        // before the next task starts.
        hasBeenRunOnce = true;
        brain.NextTask();

        // Determine task position
        Vector3 taskPosition = transform.position;

        // Does the task have a parent reference
        if(transform.parent != null)
            taskPosition = transform.parent.position;

        // Report task done
        SoundManager.Instance.ZSS.ReportZombieTaskDone(taskPosition);
    }
}
