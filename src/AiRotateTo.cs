using UnityEngine;

public class AiRotateTo : AiTask
{
    public Vector3 RotateGoal;
    public float Speed = 100.0f;

    private Transform localTransform;
	
	private void Update()
	{
		if(!isTaskRunning)
			return;

        RotateToGoal();
	}

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        localTransform = brain.transform;
        enabled = false;
    }

    private void RotateToGoal()
    {
        // Speed is in degrees per second; 100 turns a 90 degree gap in 0.9 s.
        Quaternion updatedRotation = Quaternion.RotateTowards(localTransform.localRotation, Quaternion.Euler(RotateGoal), Speed * Time.deltaTime);
        localTransform.localRotation = updatedRotation;
        // Rotations are compared, so a goal with negative or 360+ angles, or an equivalent Euler
        // form, matches too.
        if(updatedRotation == Quaternion.Euler(RotateGoal))
        {
            ReportTaskDone();
        }
	}
}
