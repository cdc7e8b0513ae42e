/*
 * Teleport task. On the first Update after the task starts, it sets the brain's object to
 * EndPoint's position and at once reports done, so the whole task lasts one frame.
 */
using UnityEngine;

public class AiTeleport : AiTask
{
    public Transform EndPoint;

    private Transform localTransform;
	
	private void Update()
	{
		if(!isTaskRunning)
			return;

		MoveToPoint();
	}

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        localTransform = brain.transform;
        // Stays disabled until StartTask turns it on.
        enabled = false;
    }

    public override void StartTask()
    {
        base.StartTask();
    }

    private void MoveToPoint()
    {
        Vector3 updatedPosition = localTransform.position;
        updatedPosition = EndPoint.transform.position;
        localTransform.position = updatedPosition;

        ReportTaskDone();
    }
}
