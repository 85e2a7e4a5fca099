/*
 * Moves a model through Closed, Open and Unwrapped states by playing named legacy clips on its
 * Animation components, each clip limited to one bone in Awake. Open and close requests are
 * refused while a clip coroutine runs and hand their completion callback to that coroutine. Any
 * callback still stored is invoked before it is replaced. Unwrapping starts four side clips
 * staggered by a delay and reports when the back clip stops.
 */
using UnityEngine;
using System.Collections;

public class UnwrappableObject : MonoBehaviour 
{
	public delegate void UnwrapCompleted();
	public UnwrapCompleted  onUnwrapCompleted = null;

	public enum UnwrapState{ Closed = 0, Open = 1, Unwrapped = 2 };
	
	public string anim_Open;
	public string anim_Close;
	
	public string anim_Left;
	public string anim_Right;
	
	public string anim_Front;
	public string anim_Back;
	
	public Transform bone_lid;
	public Transform bone_front;
	public Transform bone_back;
	
	public Transform bone_left;
	public Transform bone_right;
	
	public AudioSource openAudio = null;
	
	private Animation[] animations;
	
	public ColorableEntity colorableEntity = null;
	public ParticleSystem openParticles = null;
	
	public UnwrapState currentState;
	
	private int start;
	private int end;
	private int increment;
	
	/// <summary>
	/// Set while a PlayAnimation coroutine runs; OpenObject and CloseObject then return without
	/// invoking their callback.
	/// </summary>
	private bool animationInProgress;
	
	public float unwrapSideDelay;
	
	void Awake () 
	{
		// GetComponentsInChildren also includes this object's own Animation, and the order found
		// sets the playback order below.
		animations = GetComponentsInChildren<Animation>();
		
		// Limiting each clip to its bone's hierarchy lets lid and side clips play together without
		// overriding one another.
		animation[anim_Open].AddMixingTransform(bone_lid);
		animation[anim_Close].AddMixingTransform(bone_lid);
		
		animation[anim_Left].AddMixingTransform(bone_left);
		animation[anim_Right].AddMixingTransform(bone_right);
			
		animation[anim_Front].AddMixingTransform(bone_front);
		animation[anim_Back].AddMixingTransform(bone_back);
	}
	
	public void SetParticleColor(Color c)
	{
		if(openParticles != null)
			openParticles.renderer.sharedMaterial.color = c;
	}
	
	public void OpenObject(UnwrapCompleted unwrapCompleted)
	{
		if(animationInProgress)
			return;
		
		if(currentState == UnwrapState.Open || currentState == UnwrapState.Unwrapped)
		{
			if(unwrapCompleted != null)
				unwrapCompleted();
			
			return;
		}
		
		// An earlier caller's callback is invoked now so it is not left waiting once replaced.
		if(onUnwrapCompleted != null)
			onUnwrapCompleted();
		
		onUnwrapCompleted = unwrapCompleted;
		StartCoroutine(PlayAnimation(anim_Open));
	}
	
	public void CloseObject(UnwrapCompleted unwrapCompleted)
	{
		if(animationInProgress)
			return;
		
		if(currentState == UnwrapState.Closed || currentState ==  UnwrapState.Unwrapped)
		{
			if(unwrapCompleted != null)
				unwrapCompleted();
			
			return;
		}
		
		if(onUnwrapCompleted != null)
			onUnwrapCompleted();
		
		onUnwrapCompleted = unwrapCompleted;
		StartCoroutine(PlayAnimation(anim_Close));
	}
	
	IEnumerator PlayAnimation(string animationName)
	{
		animationInProgress = true;
		
		 if(animationName == anim_Open && openParticles != null)
		{
			openParticles.Play();
		}
		
		if(animationName == anim_Open && openAudio != null)
			openAudio.Play();
		
		if(animationName == anim_Close)
		{
			// Closing walks the components in reverse: with 3 components, opening plays indices
			// 0,1,2 and closing plays 2,1,0.
			start = (animations.Length-1);
			end = -1;
			increment = -1;
		}
		else
		{
			start = 0;
			end = animations.Length;
			increment = 1;
		}
		
		for(int i = start; i != end; i += increment)
		{
			// Components without this clip are skipped, because the indexer returns null, which
			// tests false.
			if(animations[i][animationName])
			{
				animations[i].Play(animationName);
				
				// Each component's clip finishes before the next component starts, so the clips
				// run one after another.
				while(animations[i].IsPlaying(animationName))
					yield return new WaitForEndOfFrame();
			}
		}
		
		// The Left, Right and Front clips leave the state unchanged; only Back marks Unwrapped.
		if(animationName == anim_Close)
		{
			currentState = UnwrapState.Closed;
			
			if(openAudio != null)
				openAudio.Stop();
		}
		else if(animationName == anim_Open)
		{
			currentState = UnwrapState.Open;
		}
		else if(animationName == anim_Back)
			currentState = UnwrapState.Unwrapped;
	
		
		// Side clips started by FullUnwrap also reach here, invoking and clearing whatever
		// callback is stored at that moment.
		if(onUnwrapCompleted != null)
			onUnwrapCompleted();
		
		onUnwrapCompleted = null;
		
		animationInProgress = false;
	}
	
	public void UnwrapObject(UnwrapCompleted unwrapCompleted)
	{
		// There is no busy check here, and an Open object counts as done, so it is never
		// unwrapped.
		if(currentState == UnwrapState.Unwrapped || currentState == UnwrapState.Open)
		{
			if(unwrapCompleted != null)
				unwrapCompleted();
			
			return;
		}
		// The state is set before any clip runs, so repeat calls during the unwrap return at once
		// through the check above.
		currentState = UnwrapState.Unwrapped;
		StartCoroutine(FullUnwrap(unwrapCompleted));
	}
	
	IEnumerator FullUnwrap(UnwrapCompleted unwrapCompleted)
	{
			StartCoroutine(PlayAnimation(anim_Left));
		yield return new WaitForSeconds(unwrapSideDelay);
			StartCoroutine(PlayAnimation(anim_Right));
		yield return new WaitForSeconds(unwrapSideDelay);
			StartCoroutine(PlayAnimation(anim_Front));
		yield return new WaitForSeconds(unwrapSideDelay);
			StartCoroutine(PlayAnimation(anim_Back));
		// Only this object's own Animation is polled; if it is not playing the back clip, the
		// callback runs immediately.
		while(gameObject.animation.IsPlaying(anim_Back))
			yield return new WaitForEndOfFrame();
			
		if(unwrapCompleted != null)
				unwrapCompleted();
	}
}
