/*
 * Starts hidden, then shows or hides the base animation state as Unity reports the object's
 * renderer entering or leaving a camera's view.
 */
using Assets.Scripts.Map;
using UnityEngine;

public class UIAnimationState : UIAnimationStateBase
{
	private Animator _amin;

	private ParticleSystem _particle;

	protected override void Start()
	{
	    base.Start();

	    var rendere = GetComponent<Renderer>();

	    // Unity only sends OnBecameVisible and OnBecameInvisible to objects with a Renderer, so
	    // one is added when it is missing.
	    if (rendere == null)
	    {
	        rendere = gameObject.AddComponent<MeshRenderer>();
	        Assets.Scripts.Shared.DebugLogger.Log("UIAnimationState: object without MeshRenderer " + gameObject.name);
	    }
		
		Hide ();
	}
	
	private void OnBecameInvisible()
	{
	    Hide();
	}
	
	private void OnBecameVisible()
	{
	    Show();
	}
}
