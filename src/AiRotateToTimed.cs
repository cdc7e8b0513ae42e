using UnityEngine;

public class AiRotateToTimed : AiTask
{
    public Vector3 RotateGoal;
    public float Speed = 100.0f;
    /// <summary>
    /// Counts down across runs and is never reset, so a second run only ends when the rotation
    /// matches exactly.
    /// </summary>
    public float timer = 1.0f;

    private Transform localTransform;
	
	private void Update()
	{
		if(!isTaskRunning)
			return;

        RotateToGoal();

        Debug.Log("Timer:" + timer);

        // After the timer has run out, only the exact rotation match can end the task.
        if(timer <= 0)
            return;

        timer -= 1 * Time.deltaTime;
        if(timer <= 0)
        {
            ReportTaskDone();
        }

	}

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        localTransform = brain.transform;
        enabled = false;
    }

    private void RotateToGoal()
    {
        Quaternion updatedRotation = Quaternion.RotateTowards(localTransform.localRotation, Quaternion.Euler(RotateGoal), Speed * Time.deltaTime);
        localTransform.localRotation = updatedRotation;
        if(updatedRotation.eulerAngles == RotateGoal)
        {
            Debug.Log("DONE");
            ReportTaskDone();
        }
	}
}
