/// <summary>Named values shared by the screens.</summary>
public class Constant
{
	/// <summary>Language numbers by script: ALPHABET is English; FRENCH has no tables and no number of the game's own.</summary>
	public enum Language { ALPHABET = 0, KOREAN = 1, SPANISH = 2, GERMAN = 3, CHINESE_TRADITIONAL = 4, JAPANESE = 5, CHINESE_SIMPLIFIED = 6, RUSSIAN = 7, FRENCH = 9 }
}
