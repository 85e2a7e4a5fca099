/*
 * Shows a target while a named legacy animation plays on it, and hides the target on Awake or when
 * ending.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour 
{
	public GameObject animationTarget = null;
	private string animationName;
	
	public void Play(string animationName)
	{
		animationTarget.SetActive(true);
		this.animationName = animationName;
		animationTarget.animation.Play(animationName);
	}
	
	public void  DeactivateObject()
	{
	    animationTarget.SetActive(false);
	}
	
	void Awake()
	{
		animationTarget.SetActive(false);
	}
	
	public void  EndAnimation()
	{
		// Samples the last frame so the target keeps its end pose; Play must have set the clip
		// name first.
		animationTarget.animation[animationName].normalizedTime = 1;
		animationTarget.animation.Sample();
		animationTarget.animation.Stop();
		DeactivateObject();
	}
}
