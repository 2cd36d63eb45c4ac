/*
 * Defines a challenge row whose text depends on whether the challenge is complete, plus a
 * container holding an array of such rows. Refresh asks ChallengeManager whether this entry's id
 * is complete, then passes the heading, icon, matching description and a completion toggle to
 * Util.DoReplacements, which fills the pooled row created from the "ChallengeEntry" asset.
 */
using System.Collections.Generic;

[System.Serializable]
public class ChallengeEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType( typeof( LocalizedStringEntry ) )]
    public ManagedEntryRef headingEntry;
	
	[RequireType( typeof( UnityEngine.Texture2D ) )]
	public AssetManagerRef icon;

    public ChallengeType type;
    
    public int requiredScore = 1;
    public string achievementID_apple;
    
    [RequireType( typeof( LocalizedStringEntry ) )]
    public ManagedEntryRef descriptionIncompleteEntry;
    [RequireType( typeof( LocalizedStringEntry ) )]
    public ManagedEntryRef descriptionCompleteEntry;
    
    protected override UnityEngine.Transform CreateIfValid()
    {
        return Pool.Instantiate( AssetManager.GetAsset<UnityEngine.Transform>( "ChallengeEntry" ) );
    }

    public override void Refresh( UnityEngine.Transform t )
    {
        bool isChallengeCompleted = ChallengeManager.instance.IsComplete(id);

		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict["heading"] = headingEntry;
		// Completion picks which of the two description references is shown, and the toggle below
		// uses the same flag, so the two always agree.
		dict["description"] = isChallengeCompleted ? descriptionCompleteEntry : descriptionIncompleteEntry;
		dict["complete_toggle"] = isChallengeCompleted;

		dict["icon"] = icon;

        Util.DoReplacements( t, dict );
    }
}

[System.Serializable]
public class ChallengeData
{
    public ChallengeEntry[] entries;
}
