/*
================
CrossPromoStringTable
Ids of the LocalizedStringEntry records for the multiplayer panels; the text is in the data.
================
*/
public static class CrossPromoStringTable
{
	public const int multiplayerLoading = 987800085;
	public const int multiplayerTournamentEndsIn = 1739717215;
	public const int multiplayerTournamentDays = 529666893;
	public const int multiplayerTournamentHours = 1853613310;
}
