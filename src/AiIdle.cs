/*
 * Idle task for the AI brain. On start it sets the character's animation to IdleAnimation. While
 * running, it checks each frame whether Duration seconds have passed and, once they have, reports
 * done.
 */
using UnityEngine;

public class AiIdle : AiTask
{
    public float Duration = 1.0f;
    public CharacterAnimation.MainState IdleAnimation;

    private float startTime;
    private CharacterAnimation charAnimation;

    private void Update()
    {
        if(!isTaskRunning)
            return;

        Idle();
    }

    public override void Initialize(AiBrain brain)
    {
        base.Initialize(brain);
        charAnimation = brain.GetComponent<CharacterAnimation>();
        startTime = Time.time;
    }

    public override void StartTask()
    {
        base.StartTask();
        charAnimation.ChangeMainState(IdleAnimation);
        startTime = Time.time;
    }

    private void Idle()
    {
        // A Duration of exactly -1 never ends by itself; it runs until the brain calls EndTask.
        if(Duration == -1)
            return;

        // Example: started at 10.0 with Duration 1, the first frame after 11.0 reports done.
        if(Time.time > startTime + Duration)
        {
            ReportTaskDone();
        }
    }
}
