/// <summary>
/// The Play Games achievement IDs, as the plug-in's setup generates them: one constant per ID of
/// AchievementDB_Mobile, named achievement_ plus the ID in lower case, which is how GameCenter_iOS looks them up.
/// </summary>
public static class GPGSIDs
{
	public const string achievement_finality = "CgkI_achievement_finality"; // <GPGSID>
	public const string achievement_release = "CgkI_achievement_release"; // <GPGSID>
	public const string achievement_bravery = "CgkI_achievement_bravery"; // <GPGSID>
	public const string achievement_shadows = "CgkI_achievement_shadows"; // <GPGSID>
	public const string achievement_obliteration = "CgkI_achievement_obliteration"; // <GPGSID>
	public const string achievement_reconciliation = "CgkI_achievement_reconciliation"; // <GPGSID>
	public const string achievement_aesthetics = "CgkI_achievement_aesthetics"; // <GPGSID>
	public const string achievement_opulence = "CgkI_achievement_opulence"; // <GPGSID>
	public const string achievement_outspokenness = "CgkI_achievement_outspokenness"; // <GPGSID>
	public const string achievement_gratitude = "CgkI_achievement_gratitude"; // <GPGSID>
	public const string achievement_wisdom = "CgkI_achievement_wisdom"; // <GPGSID>
	public const string achievement_resolution = "CgkI_achievement_resolution"; // <GPGSID>
	public const string achievement_character = "CgkI_achievement_character"; // <GPGSID>
	public const string achievement_purity = "CgkI_achievement_purity"; // <GPGSID>
	public const string achievement_omen = "CgkI_achievement_omen"; // <GPGSID>
	public const string achievement_mortality = "CgkI_achievement_mortality"; // <GPGSID>
	public const string achievement_darkening = "CgkI_achievement_darkening"; // <GPGSID>
	public const string achievement_regrets = "CgkI_achievement_regrets"; // <GPGSID>
	public const string achievement_conclusion = "CgkI_achievement_conclusion"; // <GPGSID>
	public const string achievement_last_waltz = "CgkI_achievement_last_waltz"; // <GPGSID>
	public const string achievement_martuba = "CgkI_achievement_martuba"; // <GPGSID>
	public const string achievement_the_unconceding = "CgkI_achievement_the_unconceding"; // <GPGSID>
	public const string achievement_memories_like_beautiful_dreams = "CgkI_achievement_memories_like_beautiful_dreams"; // <GPGSID>
	public const string achievement_threading_the_needle = "CgkI_achievement_threading_the_needle"; // <GPGSID>
	public const string achievement_separation = "CgkI_achievement_separation"; // <GPGSID>
	public const string achievement_heart = "CgkI_achievement_heart"; // <GPGSID>
	public const string achievement_reignition = "CgkI_achievement_reignition"; // <GPGSID>
	public const string achievement_a_faint_light = "CgkI_achievement_a_faint_light"; // <GPGSID>
	public const string achievement_returning = "CgkI_achievement_returning"; // <GPGSID>
	public const string achievement_respective_desires = "CgkI_achievement_respective_desires"; // <GPGSID>
	public const string achievement_pain = "CgkI_achievement_pain"; // <GPGSID>
	public const string achievement_pillars_of_the_six_demons = "CgkI_achievement_pillars_of_the_six_demons"; // <GPGSID>
	public const string achievement_breakdown = "CgkI_achievement_breakdown"; // <GPGSID>
	public const string achievement_book_of_shadows = "CgkI_achievement_book_of_shadows"; // <GPGSID>
	public const string achievement_determination = "CgkI_achievement_determination"; // <GPGSID>
	public const string achievement_ties_severed_ties_mended = "CgkI_achievement_ties_severed_ties_mended"; // <GPGSID>
	public const string achievement_imperator = "CgkI_achievement_imperator"; // <GPGSID>
	public const string achievement_reparations = "CgkI_achievement_reparations"; // <GPGSID>
}
