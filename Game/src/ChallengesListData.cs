/// <summary>
/// Serializable list of references, each required to point at a ChallengeEntry.
/// </summary>
[System.Serializable]
public class ChallengesListData
{
    [RequireType( typeof( ChallengeEntry ) )]
    public ManagedEntryRef[] entries;
}
