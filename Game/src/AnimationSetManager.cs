/*
 * Adds the clips of AnimationSet assets to this object's Animation component, each registered
 * under its own clip name. Awake calls Init, which loads the inspector list only once;
 * LoadAnimationSets can add more sets later.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationSetManager : MonoBehaviour
{
	bool isInitialized;
	public List<AnimationSet> animationSets = new List<AnimationSet>();
	
	void Awake()
	{
		Init();
	}
		
	public void Init()
	{
		if (isInitialized)
			return;
		
		for (int i = 0; i < animationSets.Count; i++)
		{
			LoadAnimationSet(animationSets[i]);
		}
		
		isInitialized = true;
	}
	
	public void LoadAnimationSets(List<AnimationSet> animSets)
	{
		for (int i = 0; i < animSets.Count; i++)
		{
			LoadAnimationSet(GetComponent<Animation>(), animSets[i]);
		}
	}
	
	public void LoadAnimationSet(AnimationSet animSet)
	{
		LoadAnimationSet(GetComponent<Animation>(), animSet);
	}
	
	public static void LoadAnimationSet(Animation anim, AnimationSet animSet)
	{
		// Objects without an Animation component are skipped silently, and null entries in a set
		// are ignored.
		if (anim == null)
			return;
		
		for (int i = 0; i < animSet.animationClips.Count; i++)
		{
			if (animSet.animationClips[i] != null)
				anim.AddClip(animSet.animationClips[i], animSet.animationClips[i].name);
		}
	}
}
