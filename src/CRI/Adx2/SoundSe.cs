namespace CRI.Adx2
{
	/// <summary>
	/// Sound effect cue list. The names are the cue names in the sound data.
	/// </summary>
	public enum SoundSe
	{
		jin_startaction,
		jin_title_01,
		se_back_01,
		se_card_levelup_01,
		se_cardcatch_01,
		se_carddass_02,
		se_carddass_06,
		se_cardenhance_01,
		se_cardenhance_02,
		se_cardstart_01,
		se_cardtextline_01,
		se_cheer_01,
		se_cheer_02,
		se_cheer_03,
		se_clear_01,
		se_decision_01,
		se_idol_levelup_01,
		se_loginbonus_01,
		se_option_01,
		se_pause_01,
		se_rhythm_finish_01,
		se_rhythm_flick,
		se_rhythm_flick_perfect,
		se_rhythmtiming_01,
		se_rhythmtiming_02,
		se_seriescomp_00,
		se_seriescomp_04,
		se_seriescompdeck_01,
		se_transformation_02,
		se_transformation_03,
		se_unlock_01,
		se_user_levelup_01,
	}
}
