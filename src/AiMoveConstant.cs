/*
 * Moves the brain's object in a straight line at MoveSpeed along a direction fixed in Initialize,
 * and plays the walk animation chosen by WalkAnimation. Each frame it steps the position, then
 * reports done once Duration seconds have passed; a Duration of -1 keeps it moving.
 */
using UnityEngine;
using System;

public class AiMoveConstant : AiTask
{
    public float Duration = -1.0f;
    public Vector3 MovementDirection = new Vector3 (1.0f, 0.0f, 0.0f);
    public float MoveSpeed = 1.0f;
    public WalkStyle WalkAnimation;

    private CharacterAnimation charAnimation;
    private Transform localTransform;
    
    private Vector3 updatedDirection;
    private float startTime;

    private void Update()
    {
        if(!isTaskRunning)
            return;

        MoveConstant();
    }

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        localTransform = brain.transform;
        charAnimation = brain.GetComponent<CharacterAnimation>();
        MovementDirection.Normalize();

        // Example: MovementDirection's x maps to the transform's forward, y to up and z to right,
        // as they stand at Initialize. The result is a world vector, so later turns of the
        // character do not change the path; (1,0,0) gives the forward axis at that moment.
        updatedDirection = localTransform.forward * MovementDirection.x + localTransform.up * MovementDirection.y + localTransform.right * MovementDirection.z;

        // Stays disabled until StartTask turns it on.
        enabled = false;
    }

    public override void StartTask()
    {
        base.StartTask();
        SetRotation();

        // A WalkStyle with no case here leaves the animation as it was.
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
        }
        
        // Duration counts from the latest start.
        startTime = Time.time;
    }

    private void MoveConstant()
    {
        Vector3 updatedPosition = localTransform.position;
        // Example: at MoveSpeed 2 and a 0.02 s frame, the object moves 0.04 units per frame.
        updatedPosition += updatedDirection * MoveSpeed * Time.deltaTime;
        localTransform.position = updatedPosition;

        if(Duration == -1)
            return;

        if(Time.time > startTime + Duration)
        {
            ReportTaskDone();
            return;
        }
    }

    private void SetRotation()
    {
        if(localTransform == null)
            return;

        localTransform.rotation = Quaternion.LookRotation(updatedDirection);
    }
}
