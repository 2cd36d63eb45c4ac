/*
================
StringTableEntry
Ids of the LocalizedStringEntry records that the code names; the text is in the data.
================
*/
public static class StringTableEntry
{
	/// <summary>
	/// Each constant is a record id looked up in the localized string data, so a change here must
	/// match the data.
	/// </summary>
	public static class GENERIC_IDS
	{
		public const int YES = 927410756;
		public const int NO = 130939221;
		public const int MINUTES = 1923673640;
		public const int MY_LEVEL = 1337447790;
		public const int PRICE_TIME = 675008807;
		public const int ACTIVATE_TUNEUP = 698983593;
		public const int GET_CURRENCY1 = 173232475;
		public const int GET_PREMIUM_CURRENCY1 = 1789419139;
		public const int WORKHARDER_DESC = 717893659;
		public const int BONUS_CASH = 2059782704;
		public const int PURCHASE_BUTTON1 = 1059178942;
		public const int PURCHASE_BUTTON2 = 1513802963;
		public const int CONGRATULATIONS = 1104162096;

		public static class ERROR_IDS
		{
			public const int NO_CURRENCY1 = 1576919308;
			public const int NO_CURRENCY2 = 423189438;
			public const int NO_PREMIUM_CURRENCY1 = 647867402;
			public const int NO_PREMIUM_CURRENCY2 = 2040974490;
		}

		/// <summary>
		/// This CONGRATULATIONS is a separate record from the one in GENERIC_IDS, as their ids
		/// differ.
		/// </summary>
		public static class DIALOG_IDS
		{
			public const int CONGRATULATIONS = 933846138;
			public const int APPLY_STICKER = 1140552925;
		}

		/// <summary>
		/// Nesting only groups the ids; callers write the full path, as in
		/// GENERIC_IDS.TUTORIAL_IDS.CHALLENGE_IDS.JERK.
		/// </summary>
		public static class TUTORIAL_IDS
		{
			public static class CHALLENGE_IDS
			{
				public const int JERK = 2010274082;
			}
		}
	}
}
