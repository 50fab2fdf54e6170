/// <summary>
/// Maps achievement display names in Japanese or English to indices 0–37, and maps those indices to
/// identifier strings. A name is looked up in the table that GetName2Index_Dict returns for a
/// language, and the resulting index is then used on Index2ID_Dict. For example, "Last Waltz" gives
/// 19, and Index2ID_Dict[19] is "Last_Waltz". The arrays and dictionaries are parallel by position,
/// so an entry added to one must be added at the same index in all of them.
/// </summary>
public class AchievementDB_Mobile {
	/// <summary>
	/// Holds 38 entries (indices 0–37) in index order, so position i is the identifier for the
	/// dictionary value i.
	/// </summary>
	private static string[] index2ID_Dict_JP = new[] {
		"Finality", "Release", "Bravery", "Shadows", "Obliteration", 
		"Reconciliation", "Aesthetics", "Opulence", "Outspokenness", "Gratitude", 
		"Wisdom", "Resolution", "Character", "Purity", "Omen", 
		"Mortality", "Darkening", "Regrets", "Conclusion", "Last_Waltz",
		
		"Martuba", "The_Unconceding", "Memories_Like_Beautiful_Dreams", "Threading_the_Needle", "Separation",
		"Heart", "Reignition", "A_Faint_Light", "Returning", "Respective_Desires",
		
		"Pain", "Pillars_of_the_Six_Demons", "Breakdown", "Book_of_Shadows", "Determination",
		"Ties_Severed_Ties_Mended", "Imperator", "Reparations"
	};
	
	/// <summary>
	/// Parallel to the array above, with "_en" appended to each entry.
	/// </summary>
	private static string[] index2ID_Dict_EN = new [] {
		"Finality_en", "Release_en", "Bravery_en", "Shadows_en", "Obliteration_en", 
		"Reconciliation_en", "Aesthetics_en", "Opulence_en", "Outspokenness_en", "Gratitude_en", 
		"Wisdom_en", "Resolution_en", "Character_en", "Purity_en", "Omen_en", 
		"Mortality_en", "Darkening_en", "Regrets_en", "Conclusion_en", "Last_Waltz_en",
		
		"Martuba_en", "The_Unconceding_en", "Memories_Like_Beautiful_Dreams_en", "Threading_the_Needle_en", "Separation_en",
		"Heart_en", "Reignition_en", "A_Faint_Light_en", "Returning_en", "Respective_Desires_en",
		
		"Pain_en", "Pillars_of_the_Six_Demons_en", "Breakdown_en", "Book_of_Shadows_en", "Determination_en",
		"Ties_Severed_Ties_Mended_en", "Imperator_en", "Reparations_en"        
	};

	/// <summary>
	/// Keys are Japanese display names and values are array positions. A duplicate key would make
	/// the collection initializer throw during static initialization.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, int> name2Index_Dict_JP = new System.Collections.Generic.Dictionary<string, int> {
		{ "完結", 0}, {"解放", 1}, {"勇者", 2}, {"暗黒", 3}, {"滅殺", 4}, 
		{"和解", 5}, {"物好", 6}, {"音好", 7}, {"声好", 8}, {"感謝", 9}, 
		{"叡智", 10}, {"猛者", 11}, {"強き心", 12}, {"不殺", 13}, {"予兆", 14}, 
		{"死亡", 15}, {"黒化", 16}, {"無念", 17}, {"生還", 18}, {"ラストワルツ", 19},
		
		{"マルトゥバ", 20}, {"譲れぬもの", 21}, {"夢幻の如く", 22}, {"糸口", 23}, {"袂別", 24},
		{"心臓", 25}, {"残火", 26}, {"微光", 27}, {"あの場所へ", 28}, {"それぞれの想い", 29},
		
		{"痛み", 30}, {"六鬼門", 31}, {"侵食", 32}, {"ブック・オブ・シャドウズ", 33}, {"覚悟", 34},
		{"断ち切った想い、断ち切れぬ想い",35}, {"支配者",36},{"代償",37}
	};
	
	/// <summary>
	/// English display names contain spaces and commas while the identifiers use underscores
	/// without commas, so a name cannot be turned into an identifier directly. It has to go through
	/// the index.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, int> name2Index_Dict_EN = new System.Collections.Generic.Dictionary<string, int> {
		{ "Finality", 0}, {"Release", 1}, {"Bravery", 2}, {"Shadows", 3}, {"Obliteration", 4}, 
		{"Reconciliation", 5}, {"Aesthetics", 6}, {"Opulence", 7}, {"Outspokenness", 8}, {"Gratitude", 9}, 
		{"Wisdom", 10}, {"Resolution", 11}, {"Character", 12}, {"Purity", 13}, {"Omen", 14}, 
		{"Mortality", 15}, {"Darkening", 16}, {"Regrets", 17}, {"Conclusion", 18}, {"Last Waltz", 19},
		
		{"Martuba", 20}, {"The Unconceding", 21}, {"Memories, Like Beautiful Dreams", 22}, {"Threading the Needle", 23}, {"Separation", 24},
		{"Heart", 25}, {"Reignition", 26}, {"A Faint Light", 27}, {"Returning", 28}, {"Respective Desires", 29},
		
		{"Pain", 30}, {"Pillars of the Six Demons", 31}, {"Breakdown", 32}, {"Book of Shadows", 33}, {"Determination", 34},
		{"Ties Severed, Ties Mended",35}, {"Imperator", 36}, {"Reparations", 37}
	};

	/// <summary>
	/// Returns the unsuffixed array whatever the language is.
	/// </summary>
	public static string[] Index2ID_Dict { get { return index2ID_Dict_JP; } }
	public static System.Collections.Generic.Dictionary<string, int> GetName2Index_Dict(Common.Language l) {
		switch(l) {
			case Common.Language.JP:
				return name2Index_Dict_JP;
			case Common.Language.EN:
				return name2Index_Dict_EN;
		}
		// A language other than JP or EN falls back to the Japanese table.
		return name2Index_Dict_JP;
	}

}
