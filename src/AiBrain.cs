using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a zombie's tasks one at a time from a queue rebuilt from ArrayOfTasks each time it empties,
/// so the tasks loop in inspector order.
/// </summary>
public class AiBrain : MonoBehaviour 
{
	#region Fields
	
	public AiTask[] ArrayOfTasks;
	
	private AiTask currentTask;
	
	private LinkedList<AiTask> taskList = new LinkedList<AiTask>();
	#endregion
	
	#region Unity methods
	
	private void Start()
	{
		// Wait for the mission start message if the mission has not started yet
		if(!MissionManager.Instance.IsMissionStarted)
			MessagePump.Instance.Register(gameObject);
	}
	#endregion
	
	#region Tasks
	
	public void NextTask()
	{
		// An empty queue is refilled here, skipping tasks that may only run once and already have.
		if(taskList.Count == 0)
		{
			RebuildQueue();
		}
		
		// Every task was run-once and done, so nothing starts and the zombie stays in its last
		// task.
		if(taskList.Count == 0)
		{
			return;
		}
		
		currentTask = taskList.First.Value;
		currentTask.StartTask();
		// The task is dequeued only after StartTask, so a task that finishes inside StartTask and
		// calls back here would start the same queue head again.
		taskList.RemoveFirst();
	}
	
	public void StopTasks()
	{
		if(currentTask == null)
			return;
		
		currentTask.EndTask();
	}
	
	public void StartTasks()
	{
		// An inactive object, such as one whose skin failed to load, never starts its tasks.
		if(!gameObject.activeSelf)
			return;
		
		// Initilize tasks
		for(int i = 0; i < ArrayOfTasks.Length; i++)
		{
			ArrayOfTasks[i].Initialize(this);
		}
		
		// Start a new task
		NextTask();
	}
	
	/// <summary>
	/// Counstruct the task linked list.
	/// </summary>
	private void RebuildQueue()
	{
		for(int i = 0; i < ArrayOfTasks.Length; i++)
		{
			// Should this task be skipped?
			if(ArrayOfTasks[i].OnlyRunOnce && ArrayOfTasks[i].HasBeenRunOnce)
				continue;

			taskList.AddLast(ArrayOfTasks[i]);
		}
	}
	#endregion
	
	#region Unity messages
	
	private void OnStartingMission()
	{
		StartTasks();
	}
	
	/// <summary>
	/// Tasks need the animator from the loaded mesh, so when the mission is already running they
	/// start once the mesh arrives.
	/// </summary>
	private void OnMeshIsLoaded()
	{
		if(MissionManager.Instance.IsMissionStarted)
			StartTasks();
	}
	
	#endregion
}
