/*
 * Tracks progress scores for the challenges defined in JSON data. Init builds an id-to-entry
 * lookup and an ordered list of ids, then subscribes to remote sync, which reruns Init and Load.
 * Scores live in challengeSaveData, a Hashtable keyed by the id as a string; AddDefaults creates
 * it, Load swaps it in and Save writes it back. Every score change goes through SetScore, which
 * clamps, skips no-op writes and raises challengeUpdated or challengeCompleted, and completion
 * also forces a save. Most queries return 0, false or null, or do nothing, until Init has
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class ChallengeManager : Saveable
{
	public static ChallengeManager instance{ get { return Singleton<ChallengeManager>.instance; } }
	private const string SAVE_DATA_KEY = "ChallengeData";
	
	///<summary> A reference to the challenge save data that this manager uses </summary>
	public static Hashtable challengeSaveData = null;
	
	/// <summary> Has the challenge manager been correctly initialized </summary>
	private static bool isInitialized = false;
	
	/// <summary> Used to give information about a given challenge </summary>
	private static Dictionary<int, ChallengeEntry> challenges = new Dictionary<int, ChallengeEntry>();
	
	/// <summary> Used to give information about which challenges are currently being supported </summary>
	private static List<int> challengeList = new List<int>();
	
	
	public delegate void ChallengeUpdated(ChallengeEntry entry, int score);
	public static event ChallengeUpdated challengeUpdated;
	
	public delegate void ChallengeCompleted(ChallengeEntry entry);
	public static event ChallengeCompleted challengeCompleted;
	
	public override void Init()
	{
		// ChallengeData supplies the entries looked up by id, while ListData supplies the ordered
		// ids that the status queries walk.
		var challengeDataRoot = (ChallengeData)JsonManager.GetJsonData(typeof(ChallengeData));
		var challengeListRoot = (ListData)JsonManager.GetJsonData(typeof(ListData));

		if(challengeDataRoot == null)
		{
			GeneratedPlugin.DebugLogError("unable to get ChallengeData");
			return;
		}
		
		// Clearing first lets Init rerun on remote sync without stale entries. On a duplicate id
		// below it returns early, so challenges stays partly filled and isInitialized keeps its
		// prior value, which is false on a first run or after a sync.
		challengeList.Clear();
		challenges.Clear();
		
		for(int i = 0; i < challengeDataRoot.entries.Length; ++i)
		{
			if(challenges.ContainsKey(challengeDataRoot.entries[i].id))
			{
				GeneratedPlugin.DebugLogError("duplicate id found for challenge with id " + challengeDataRoot.entries[i].id + ", .... aborting.");
				return;
			}
			else
			{
				challenges.Add(challengeDataRoot.entries[i].id, challengeDataRoot.entries[i]);
			}
		}
		
		for(int i = 0; i < challengeListRoot.entries.Length; ++i)
		{
			challengeList.Add(challengeListRoot.entries[i].id);
		}
		
		// Removing before adding keeps a single subscription however often Init runs.
		RemoteSyncManager.RemoteSyncCallback -= RemoteSyncCallback;
		RemoteSyncManager.RemoteSyncCallback += RemoteSyncCallback;
		
		isInitialized = true;
	}

	public int GetNumberCompleted()
	{
		if(isInitialized == false)
		{
			return 0;
		}
		
		int count = 0;
		for(int i = 0; i < challengeList.Count; ++i)
		{
			if(IsComplete(challengeList[i]))
			{
				++count;
			}
		}
		
		return count;
	}

	public ChallengeEntry GetNextIncompleteChallenge()
	{
		if(isInitialized == false)
		{
			return null;
		}
		
		for(int i = 0; i < challengeList.Count; ++i)
		{
			// A listed id with no matching entry counts as incomplete, but it is skipped here, so
			// the first incomplete id that has an entry is returned.
			if(!IsComplete(challengeList[i]))
			{
				if(challenges.ContainsKey(challengeList[i]))
				{
					return challenges[challengeList[i]];
				}
			}
		}
		
		return null;		
	}
	
	public void GetStatus(out int numberOfChallenges, out int numberComplete)
	{
		// Unlike the other queries, this skips the isInitialized check. numberOfChallenges
		// includes listed ids that have no entry, while numberComplete stays 0 when uninitialized
		// because IsComplete returns false.
		numberOfChallenges = challengeList.Count;
		numberComplete = 0;
		for(int i = 0; i < challengeList.Count; ++i)
		{
			if(IsComplete(challengeList[i]))
			{
				++numberComplete;
			}
		}
	}

	public bool IsComplete(int id)
	{
		if(isInitialized == false)
		{
			return false;
		}
		
		if(!challenges.ContainsKey(id))
		{
			return false;
		}
		// Equality is enough because SetScore clamps to requiredScore. For example, with
		// requiredScore 5, a score of 3 followed by AddScore +3 stores 5, not 6.
		return GetScore(id) == challenges[id].requiredScore;
	}
	
	public void AddScore(string displayName, int deltaScore)
	{
		if(isInitialized == false)
		{
			return;
		}
		
		// An unmatched name yields -1, which SetScore then logs as not found unless -1 is itself
		// an id.
		AddScore(GetIdFromDisplayName(displayName), deltaScore);
	}
	
	public void AddScore(int id, int deltaScore)
	{		
		if(isInitialized == false)
		{
			return;
		}
		
		SetScore(id, GetScore(id) + deltaScore);
	}
	
	public void SetScore(string displayName, int newScore)
	{
		if(isInitialized == false)
		{
			return;
		}
		
		SetScore(GetIdFromDisplayName(displayName), newScore);
	}
	
	public void SetScore(int id, int newScore)
	{
		if(isInitialized == false)
		{
			return;
		}
		
		if(!challenges.ContainsKey(id))
		{
			GeneratedPlugin.DebugLogError("Could not find challenge with id " + id + " in challenge list!");
			return;
		}
		// A negative total stores 0. A lower score than before still counts as a change, so a
		// completed challenge can drop back and raise challengeUpdated.
		newScore = UnityEngine.Mathf.Clamp(newScore, 0, challenges[id].requiredScore);
				
		// Don't send an update event to save the bandwidth, plus we will have unneeded quick toasts
		if(newScore == GetScore(id))
		{
			return;
		}

		var idString = id.ToString();
		// Keys are the id as a string, matching GetScore and ContainsKey. challengeSaveData must
		// already have been set by AddDefaults or Load.
		if(challengeSaveData.ContainsKey(idString))
		{
			challengeSaveData[idString] = newScore;
		}
		else
		{
			challengeSaveData.Add(idString, newScore);
		}
		
		// If the challenge is complete, then send the onChallengeCompleted event
		if(newScore >= challenges[id].requiredScore)
		{
			if(challengeCompleted != null)
			{
				challengeCompleted(challenges[id]);
			}
			// Save since the challenge is complete
			SaveDataInterface.Save();
		}
		else
		{
			// Send the challenge updated event
			if(challengeUpdated != null)
			{
				challengeUpdated(challenges[id], newScore);
			}
		}
	}
	
	public int GetScore(int id)
	{
		var idString = id.ToString();
		
		if(challengeSaveData.ContainsKey(idString) == true)
		{
			// Convert.ToInt32 accepts any convertible boxed number, not just a boxed int.
			return Convert.ToInt32(challengeSaveData[idString]);
		}
		return 0;
	}

	private int GetIdFromDisplayName(string displayName)
	{
		foreach(var entry in challenges)
		{
			if(entry.Value != null)
			{
				// The first match in dictionary enumeration order wins, and the comparison ignores
				// case under the current culture.
				if(displayName.Equals(entry.Value.displayName, StringComparison.CurrentCultureIgnoreCase))
				{				
					return entry.Value.id;
				}
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Checks stored progress, not the challenge definitions, so a defined challenge with no
	/// recorded score returns false.
	/// </summary>
	public bool ContainsKey(int id)
	{
		var idString = id.ToString();
		
		return challengeSaveData.ContainsKey(idString);
	}

	public override void AddDefaults()
	{
		// Registers a fresh empty table under SAVE_DATA_KEY. Load later replaces the static
		// reference with the stored table.
		challengeSaveData = new Hashtable();
		AddDictionaryValue(SAVE_DATA_KEY, challengeSaveData);
	}
	
	public override void Save()
	{
		SetDictionaryValue(SAVE_DATA_KEY, challengeSaveData);
	}	
	
	public override void Load()
	{
		challengeSaveData = (Hashtable)GetDictionaryValue(SAVE_DATA_KEY);
	}
	
	private void RemoteSyncCallback()
	{
		// Clearing the flag first turns score calls during the reload into no-ops. Load runs after
		// Init to pick up the synced table, and if Init fails the manager stays uninitialized.
		isInitialized = false;
		Init();
		Load();
	}
}
