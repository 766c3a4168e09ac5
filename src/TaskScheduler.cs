/*
 * Runs an action after a delay in seconds through a coroutine on this object, then raises
 * TaskCompleted with the given id, or with −1 when no id was given.
 */
using System;
using System.Collections;
using UnityEngine;

public class TaskScheduler : MonoBehaviour
{
    public event Action<int> TaskCompleted = id => { };

    public void CreateTask(Action task, int id, float delay)
    {
        StartCoroutine(Coroutine(task, id, delay));
    }

    public void CreateTask(Action task, float delay)
    {
        StartCoroutine(Coroutine(task, -1, delay));
    }

    IEnumerator Coroutine(Action task, int id, float delay)
    {
        yield return new WaitForSeconds(delay);
        task();
        TaskCompleted(id);
    }
}
