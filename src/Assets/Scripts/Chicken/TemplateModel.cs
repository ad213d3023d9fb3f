/*
 * Encodes a template cell in 16 bits, split by the masks into four 4-bit groups: rail,
 * collectible, collectible type and obstacle.
 */
using UnityEngine;

public class TemplateModel : MonoBehaviour
{
	public enum ID
	{		
		MaskRail			=	0b0000000000001111, 	// 15
		MaskCollectible		=	0b0000000011110000,		// 240
		MaskCollectibleType = 	0b0000111100000000,		// 3840
		MaskObstacle		= 	0b1111000000000000,		// 61440
	
		// COLLECTIBLES
		CollectibleSingle			= 0b100000000 	,	// 256
		CollectibleDouble			= 0b1000000000 	,	// 512
		CollectibleTurn				= 0b1100000000 	,	// 768
		CollectibleDoubleArrow		= 0b10000000000	,	// 1024
		CollectibleStrawberry		= 0b10000, 			// 16
		CollectibleBanana			= 0b100000, 		// 32
		CollectibleChocolate		= 0b110000, 		// 48
		CollectibleSame				= 0b1000000, 		// 64
		CollectibleDifferent		= 0b1010000, 		// 80
		CollectibleBonus			= 0b1100000, 		// 96
		CollectibleClock			= 0b1110000, 		// 112
	
		//RAILS		
		RailStraightMid 		= 0b1, 	// 1
		RailStraightLeft 		= 0b10, // 2
		RailStraightRight 		= 0b11,	// 3
		RailTurnLeft 			= 0b100,// 4
		RailTurnRight 			= 0b101,// 5
		RailLeftBegin 			= 0b110,// 6
		RailMidBegin 			= 0b111,// 7
		RailRightBegin 			= 0b1000,// 8
		RailStraightMidEvent	= 0b1001,// 9
	
		// OBSTACLES
		ObstacleTree 			= 0b001000000000000,// 4096
		ObstacleChicken			= 0b010000000000000,// 8192
		ObstacleTunnel 			= 0b011000000000000,// 8192+4096	12288
		ObstacleTunnelEnd 		= 0b100000000000000,// 16384
		ObstacleTunnelBegin 	= 0b101000000000000,// 20480
		ObstacleEmpty 			= 0b1001000000000000,// 36864
	}
}
