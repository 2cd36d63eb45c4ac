using System.Collections;
using UnityEngine;

/*
================
ProgressionSpawner
Readies a level's objects when the level loads; finishedSpawning tells GameManager that it can go
on. Subclasses do their own spawning and then call the base's SpawnProgression.
================
*/
public class ProgressionSpawner : MonoBehaviour
{
	public bool finishedSpawning = false;

	public static ProgressionSpawner instance
	{
		get { return Singleton<ProgressionSpawner>.instance; }
	}

	void Start()
	{
		StartCoroutine(Spawn());
	}

	public void Reset()
	{
		StopAllCoroutines();
		finishedSpawning = false;
		StartCoroutine(Spawn());
	}

	private IEnumerator Spawn()
	{
		yield return StartCoroutine(SpawnProgression());
		finishedSpawning = true;
	}

	protected virtual IEnumerator SpawnProgression()
	{
		yield return null;
	}
}
