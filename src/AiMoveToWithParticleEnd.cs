/*
 * Walks the brain's object toward EndPoint at MoveSpeed, like a plain move-to task. On start it
 * faces EndPoint and sets the WalkAnimation state. On arriving within 0.1 units it spawns
 * ParticleObject just above the object's position, then reports done.
 */
using UnityEngine;

public class AiMoveToWithParticleEnd : AiTask
{
    public Transform EndPoint;
    public float MoveSpeed = 1.0f;
    public WalkStyle WalkAnimation;
    public GameObject ParticleObject;
    
    private CharacterAnimation charAnimation;
    private Transform localTransform;
	
	#region Unity methods
	
	private void Update()
	{
		if(!isTaskRunning)
			return;
	
		MoveToPoint();
	}
	
	#endregion

    #region Task management

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        localTransform = brain.transform;
        charAnimation = brain.GetComponent<CharacterAnimation>();
        // Stays disabled until StartTask turns it on.
        enabled = false;
    }

    public override void StartTask()
    {
        base.StartTask();
        SetRotation();

        switch(WalkAnimation)
        {
            case WalkStyle.Walk:
                charAnimation.ChangeMainState(CharacterAnimation.MainState.Walk);
                break;
            case WalkStyle.Shamble:
                charAnimation.ChangeMainState(CharacterAnimation.MainState.Shamble);
                break;
            case WalkStyle.Crawl:
                charAnimation.ChangeMainState(CharacterAnimation.MainState.Crawl);
                break;
            case WalkStyle.Run:
                charAnimation.ChangeMainState(CharacterAnimation.MainState.Run);
                break;
            case WalkStyle.Carry:
                charAnimation.ChangeMainState(CharacterAnimation.MainState.Carry);
                break;
        }
    }
    #endregion

    private void MoveToPoint()
    {
        Vector3 updatedPosition = localTransform.position;
        // MoveTowards stops exactly on EndPoint rather than passing it, however large the frame
        // step.
        updatedPosition = Vector3.MoveTowards(updatedPosition, EndPoint.position, Time.deltaTime * MoveSpeed);
        localTransform.position = updatedPosition;

        if(Vector3.Distance(updatedPosition, EndPoint.position) < 0.1f)
        {
            // The particle is lifted 0.15 units above the object's position. Example: arriving at
            // y = 2.0 spawns it at y = 2.15.
            Vector3 particlePosition = new Vector3(localTransform.position.x, localTransform.position.y + 0.15f, localTransform.position.z);
            // The particle is spawned before ReportTaskDone, so it appears at the arrival point
            // before the brain starts the next task.
            Instantiate(ParticleObject, particlePosition, Quaternion.identity);
            ReportTaskDone();
        }
    }

    private void SetRotation()
    {
        if(localTransform == null)
            return;

        // The character turns only at task start.
        localTransform.LookAt(EndPoint);
    }
}
