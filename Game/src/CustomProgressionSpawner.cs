/*
 * Prepares a scene and then hands off to the base progression spawn. It switches quality-specific
 * objects to match the device and publishes the billboard images to GameManager. When the scene
 * was opened without the game and GUI managers, it creates them from Resources prefabs. It then
 * activates the start-up object list and waits on the base coroutine, so the managers exist before
 * the base spawn code runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class CustomProgressionSpawner : ProgressionSpawner
{
    public UnityEngine.GameObject[] lowEndOnlyElements;
    public UnityEngine.GameObject[] highEndOnlyElements;
    public MUIImage[] billboards;
    public System.Collections.Generic.List<UnityEngine.GameObject> enableTheseOnStart = new System.Collections.Generic.List<UnityEngine.GameObject>();
    public TrickLineDifficulty debug_difficulty = TrickLineDifficulty.Hard;
    public string debug_line = string.Empty;
    
    public CustomProgressionSpawner() : base()
    {
        return;
    }
    
    /// <summary>
    /// Low-end objects always get the opposite state of high-end ones, so on a high-end device the
    /// first array is deactivated and the second activated; a null array is skipped.
    /// </summary>
    private void EnableQualityElements(bool isHighEnd)
    {
        if (this.lowEndOnlyElements != null)
        {
            var i = 0;
            while (i < this.lowEndOnlyElements.Length)
            {
                this.lowEndOnlyElements[i].SetActive(!(isHighEnd));
                i++;
            }
        }
        if (this.highEndOnlyElements != null)
        {
            var j = 0;
            while (j < this.highEndOnlyElements.Length)
            {
                this.highEndOnlyElements[j].SetActive(isHighEnd);
                j++;
            }
        }
    }
    
    protected override System.Collections.IEnumerator SpawnProgression()
    {
        // Without a SystemIdentifier both arrays keep whatever active state the scene gave them.
        if (SystemIdentifier.instance != null)
        {
            this.EnableQualityElements(!(SystemIdentifier.instance.IsLowEndGraphicsDevice()));
        }
        if (GameManager.instance == null)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game Manager"));
            // GameManager.instance is used straight after Instantiate, so the prefab must set it
            // while it is being created; the debug line name is lowercased and trimmed before it
            // is passed on.
            GameManager.instance.DebugAlreadyLoadedIntoLevel(this.debug_difficulty, this.debug_line.ToLower().Trim());
        }
        if (GUIManager.instance == null)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GUI Manager"));
            GUIManager.instance.LoadInGameUI();
        }
        GameManager.billboards = this.billboards;
        var i = 0;
        // Null slots in the start-up list are skipped rather than activated.
        while (i < this.enableTheseOnStart.Count)
        {
            if (this.enableTheseOnStart[i] != null)
            {
                this.enableTheseOnStart[i].SetActive(true);
            }
            i++;
        }
        // Yielding the base coroutine means this coroutine finishes only once the base spawn has
        // finished.
        yield return StartCoroutine(base.SpawnProgression());
    }
    
    private void OnApplicationQuit()
    {
        Pool.DestroyAllPools();
    }
}
