using System;

public class UiContainer
{
	// 23 Nisan (23 April), when the milk box wears its 23 Nisan textures
	public static bool IsIn23Nisan()
	{
		return DateTime.Now.Month == 4 && DateTime.Now.Day == 23;
	}
}
