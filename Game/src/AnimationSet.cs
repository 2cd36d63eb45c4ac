/*
 * Keeps a duplicate-free list of animation clips sorted by name and can drop null entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationSet : ScriptableObject
{
	public List<AnimationClip> animationClips = new List<AnimationClip>();

	public virtual void AddClip(AnimationClip clip)
	{
		if (clip != null && !animationClips.Contains(clip))
		{
			animationClips.Add(clip);
			animationClips.Sort((AnimationClip c1, AnimationClip c2) => c1.name.CompareTo(c2.name));
		}
	}

	public virtual void Cleanup()
	{
		for (int i = 0; i < animationClips.Count; i++)
		{
			if (animationClips[i] == null)
			{
				animationClips.RemoveAt(i);
				// Step back so the element shifted into slot i is checked too; with [null, null,
				// a] both nulls are removed.
				i--;
			}
		}
	}
}
