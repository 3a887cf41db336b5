/*
 * Holds aircraft index constants as compile-time integers.
 */
using UnityEngine;

public class GameConstants {

	public GameConstants(){
	}

	public const int B707_120 = 0;
	public const int Concorde_Idx = 94;
	public const int B737_600 = 15;
}
