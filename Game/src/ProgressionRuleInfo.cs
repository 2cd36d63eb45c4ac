/*
 * Holds a progression rule's completion flags. A rule starts complete when its entry says so, or
 * when it is flagged debug-complete, debug rules are enabled, and the build is not final.
 */
using UnityEngine;

[System.Serializable]
public class ProgressionRuleInfo
{
    public ProgressionEntry entry;
    public bool isComplete;
    public bool isNewlyComplete;

    public ProgressionRuleInfo(ProgressionEntry entry)
    {
        this.entry = entry;
        isComplete = entry.completeByDefault;
        
        if (entry.debug_complete &&
            GameManager.instance != null &&
            GameManager.instance.DEBUG_useDebugProgressionRules &&
            GeneratedBuildData.instance.type != BuildMode.final)
        {
            isComplete = true;
        }
    }
}
