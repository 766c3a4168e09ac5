using UnityEngine;


/// <summary>
/// Every Unity message method below has an empty body, so this adds no per-frame work of its own.
/// </summary>
public class EffectScriptSample : NcEffectBehaviour
{
	void Awake () {	
	}

	void Start () {	
	}

	void Update () {
	}

	void FixedUpdate () {
	}

	public void LateUpdate ()
	{
	}

	private void OnDrawGizmos()
	{
	}
}
