/*
 * Alternates two actions every Delay seconds, A first, using a coroutine that restarts itself with
 * the pair swapped. Clearing Enabled stops it at the next step.
 */
using System;
using System.Collections;
using UnityEngine;

public class TweenRepeat : MonoBehaviour
{
	public float Delay = 0.25f;
	public Action A;
	public Action B;
    public bool Enabled = false;
	
	public void StartTweenRepeat()
	{
	    StartCoroutine(Repeats(A, B)); Enabled = true;
	}

    public void StopTweenRepeat()
    {
       Enabled = false;
    }

	IEnumerator Repeats(Action a, Action b)
	{
		yield return new WaitForSeconds(Delay);
		
		if (Enabled)
		{
			a();
			StartCoroutine(Repeats(b, a));
		}
	}
}
