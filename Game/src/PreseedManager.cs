using UnityEngine;

/*
================
PreseedManager
Fills the object pools before play, so that the first uses don't create objects: each prefab of
the snapshot is made as many times as it asks and put back into its pool.
================
*/
public class PreseedManager : MonoBehaviour
{
	public PreseedSnapshot snapshot = new PreseedSnapshot();

	public static PreseedManager instance
	{
		get { return Singleton<PreseedManager>.instance; }
	}

	public void Preseed()
	{
		foreach (PreseedInfo info in snapshot.preseedInfo)
		{
			if (info.prefab == null)
				continue;

			Transform[] made = new Transform[info.numberOfPreseeds];
			for (int i = 0; i < made.Length; i++)
				made[i] = Pool.Instantiate(info.prefab);

			for (int i = 0; i < made.Length; i++)
				Pool.Destroy(made[i], info.prefab);
		}
	}
}
