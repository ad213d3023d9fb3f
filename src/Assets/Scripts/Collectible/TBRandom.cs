using UnityEngine;

public class TBRandom
{
	// a roll from 0 to sides - 1
	public static int Dice(int sides)
	{
		// Dice(4) yields 0, 1, 2 or 3, each equally likely.
		return Random.Range(0, sides);
	}
}
