using UnityEngine;

public class AiRotateToTimed : AiTask
{
    public Vector3 RotateGoal;
    public float Speed = 100.0f;
    /// <summary>
    /// Seconds each run lasts at most, when the rotation does not match before.
    /// </summary>
    public float timer = 1.0f;

    private Transform localTransform;
    private float timeLeft;
	
	private void Update()
	{
		if(!isTaskRunning)
			return;

        RotateToGoal();

        Debug.Log("Timer:" + timeLeft);

        // A timer of zero or less never ends a run, and a run the match above ended is not
        // ended again.
        if(timeLeft <= 0 || !isTaskRunning)
            return;

        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0)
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

    public override void StartTask()
    {
        base.StartTask();
        timeLeft = timer;
    }

    private void RotateToGoal()
    {
        Quaternion updatedRotation = Quaternion.RotateTowards(localTransform.localRotation, Quaternion.Euler(RotateGoal), Speed * Time.deltaTime);
        localTransform.localRotation = updatedRotation;
        if(updatedRotation == Quaternion.Euler(RotateGoal))
        {
            Debug.Log("DONE");
            ReportTaskDone();
        }
	}
}
