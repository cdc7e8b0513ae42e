/*
 * Walks the brain's object toward EndPoint at MoveSpeed units per second. On start it turns to
 * face EndPoint and sets the animation chosen by WalkAnimation. Each frame it steps closer and
 * reports done once within 0.1 units.
 */
using UnityEngine;

public class AiMoveTo : AiTask
{
    #region Fields
    public Transform EndPoint;
    public float MoveSpeed = 1.0f;
    public WalkStyle WalkAnimation;

    private CharacterAnimation charAnimation;
    private Transform localTransform;
    
    #endregion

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
        // MoveTowards never overshoots. Example: with 0.05 units left and a step of 0.2, the
        // object lands exactly on EndPoint.
        updatedPosition = Vector3.MoveTowards(updatedPosition, EndPoint.position, Time.deltaTime * MoveSpeed);
        localTransform.position = updatedPosition;

        // EndPoint is read every frame, so a moving target is followed, although the facing is set
        // only once at start.
        if(Vector3.Distance(updatedPosition, EndPoint.position) < 0.1f)
        {
            ReportTaskDone();
        }
    }

    private void SetRotation()
    {
        if(localTransform == null)
            return;

        // The character turns only here, at task start.
        localTransform.LookAt(EndPoint);
    }
}
