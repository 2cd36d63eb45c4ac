/*
 * Keeps a list of per-clip playback settings (AnimData) next to an AnimationSet's clips. AnimData
 * is built with chained setters that each return the same object. Cleanup removes null, duplicate
 * and orphaned entries and sorts both lists by name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimData
{
	public AnimData(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Naming itself as the next animation also marks it looping; naming another animation does not
	/// clear a looping flag that was set earlier.
	/// </summary>
	public AnimData SetNext(string next)
	{
		this.next = next;
		if (next == this.name)
			this.looping = true;
		return this;
	}
	public AnimData SetLookAtPlayer(bool lookAtPlayer)
	{
		this.lookAtPlayer = lookAtPlayer;
		return this;
	}
	public AnimData SetNextGround(string nextGround)
	{
		this.nextGround = nextGround;
		if (nextGround == this.name)
			this.looping = true;
		return this;
	}
	public AnimData SetNextFiring(string nextFiring)
	{
		this.nextFiring = nextFiring;
		if (nextFiring == this.name)
			this.looping = true;
		return this;
	}
	public AnimData SetBlendTime(float blendTime)
	{
		this.blendTime = blendTime;
		return this;
	}
	
	public string name = string.Empty;
	public string next = string.Empty;
	public string nextGround = string.Empty;
	public string nextFiring = string.Empty;
	
	public Vector3 distance;
	public Vector3 midDistance;
	public bool distanceComputed;
	public bool looping;
	public bool lookAtPlayer;
	public bool overlay;
	public float blendTime;
	public float shootTime = -1;
}

public class AnimationSetWithData : AnimationSet
{
	public string rootName = "SD_Root";
	public List<AnimData> animData = new List<AnimData>();
	
	public override void AddClip(AnimationClip clip)
	{
	}
	
	public override void Cleanup()
	{
		// Null clips are removed, and i steps back so the element that shifts into slot i is still
		// checked.
		for (int i = 0; i < animationClips.Count; i++)
		{
			if (animationClips[i] == null)
			{
				animationClips.RemoveAt(i);
				i--;
			}
			else if (i >= animData.Count || animData[i].name != animationClips[i].name)
			{
				// When a clip's name is not at the same index in animData, the whole list is
				// searched before AddClip is asked to add data for it.
				bool alreadyAdded = false;
				
				for (int j = 0; j < animData.Count; j++)
				{
					if (animationClips[i].name == animData[j].name)
					{
						alreadyAdded = true;
						break;
					}
				}
				
				if (!alreadyAdded)
				{
					AddClip(animationClips[i]);
				}
			}
		}
		
		for (int i = 0; i < animData.Count; i++)
		{
			if (animData[i] == null)
			{
				animData.RemoveAt(i);
				i--;
			}
			else
			{
				// When a later entry has the same name, this earlier one is removed, so the last
				// duplicate is the one kept.
				bool remove = false;
				for (int j = i+1; j < animData.Count; j++)
				{
					if (animData[j].name == animData[i].name)
					{
						remove = true;
						break;
					}
				}
				if (remove == true)
				{
					animData.RemoveAt(i);
					i--;
				}
				else
				{
					// Entries whose name matches no clip at all are dropped.
					if (i >= animationClips.Count || animationClips[i].name != animData[i].name)
					{
						bool removeQueued = false;
						
						for (int j = 0; j < animationClips.Count; j++)
						{
							if (animationClips[j].name == animData[i].name)
							{
								removeQueued = true;
								break;
							}
						}
					
						if (removeQueued == false)
						{
							animData.RemoveAt(i);
							i--;
						}
					}
				}
			}
		}
		
		// Both lists end up sorted by name using string.CompareTo.
		animationClips.Sort(delegate(AnimationClip c1, AnimationClip c2){ return c1.name.CompareTo(c2.name); });
		animData.Sort(delegate(AnimData d1, AnimData d2){ return d1.name.CompareTo(d2.name); });
	}
}
