namespace Etc.Classes
{
	/// <summary>The language numbers (gl.Language). IT has no tables and no number of the game's own.</summary>
	public enum Language_List { EN = 0, KO = 1, ES = 2, DE = 3, ZH_HANT = 4, JA = 5, ZH_HANS = 6, RU = 7, IT = 8 }
}
