/*
 * Feeds a lane generator one row of three cell IDs at a time from flat uint templates, in which
 * every three consecutive entries form one row read as left, middle and right. All row properties
 * share one cursor, made of currentTemplate and the entry index currentTemplateRow. The index
 * advances by three on each read, and the cursor moves to another template once it reaches the
 * end. The random path picks the next template from weighted lists built in Awake, the tutorial
 * properties chain fixed templates in order, and resetTutorialTemplate clears the cursor so a
 * tutorial property starts from its own first template. Before each row is handed out,
 * templateOverview is rebuilt to list which rows of the current template have left or right turn
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity component whose Awake must run before any row property is read, because the overview lists
/// it creates there are cleared on every read.
/// </summary>
public class RailTemplatePlayer : MonoBehaviour {

	/// <summary>
	/// Per-template summary rebuilt by prepareOverview: the row count, the zero-based indices of
	/// rows whose masked left or right cell is a turn, and the row last returned. Because it is a
	/// struct, a copy taken by a caller still points at the same two lists, so the next clean
	/// empties them under that copy as well.
	/// </summary>
	public struct TemplateOverview {

		public int rowCount;
		public List<int> leftTurnsAt;
		public List<int> rightTurnsAt;
		public int currentRow;

		/// <summary>
		/// Empties both lists and zeroes currentRow but leaves rowCount for the caller to set; the
		/// lists must already exist, which Awake ensures.
		/// </summary>
		public void clean () {

			leftTurnsAt.Clear ();
			rightTurnsAt.Clear ();
			currentRow = 0;
		}
	}

	/// <summary>
	/// Fixed single rows returned by the nextTemplateRowAs properties, which never move the
	/// template cursor.
	/// </summary>
	uint[] emptyStartRow = new uint[] { 6,7,8 };
	uint[] afterTurnRow = new uint[] { 6, 1, 8 };
	uint[] emptyRow = new uint[] { 2, 1, 3 };

	uint[] filler = new uint[] { 2, 1, 3 };
	uint[] fillerWithCollectibles = new uint[] { 2|64,1|64,3|64 };

	/// <summary>
	/// Each template is row-major with three cells per row, and each cell is a set of bits joined
	/// with |. A length that is not a multiple of three would make the last row read go past the
	/// end of the array.
	/// </summary>
	uint[] sameLane3_1 = new uint[] { 2 | 64 | 512, 1, 3, 2 | 64 | 512, 1, 3, 2 | 64 | 512, 1, 3, 2, 1, 3 };
	uint[] sameLane3_2 = new uint[] { 2, 1 | 64 | 512, 3, 2, 1 | 64 | 512, 3, 2, 1 | 64 | 512, 3, 2, 1, 3 };
	uint[] sameLane3_3 = new uint[] { 2, 1, 3 | 64 | 512, 2, 1, 3 | 64 | 512, 2, 1, 3 | 64 | 512, 2, 1, 3 };
	uint[] sameLaneWrong_1 = new uint[] { 2 | 64 | 512 | 16,	1 | 64 | 512 | 16,	3,	2 | 64 | 512 | 16,	1 | 64 | 512 | 16,	3,	2,	1,	3 };
	uint[] sameLaneWrong_2 = new uint[] { 2,	1,	3 | 64 | 512 | 16,	2,	1,	3 | 64 | 512 | 16,	2,	1,	3 };
	uint[] sameLaneWrong_3 = new uint[] { 2,	1,	3,	2,	1,	3,	2,	1,	3 };
	uint[] zigzag_1 = new uint[] { 2, 1 | 64 | 512, 3, 2, 1, 3 | 64 | 512, 2, 1 | 64 | 512, 3, 2, 1, 3 };
	uint[] zigzag_2 = new uint[] { 2, 1 | 64 | 512, 3, 2 | 64 | 512, 1, 3, 2, 1 | 64 | 512, 3, 2, 1, 3 };
	uint[] zigzag_3 = new uint[] { 2 | 64 | 512, 1, 3, 2, 1 | 64 | 512, 3, 2, 1, 3 | 64 | 512, 2, 1, 3 };
	uint[] zigzag_4 = new uint[] { 2, 1, 3 | 64 | 512, 2, 1 | 64 | 512, 3, 2 | 64 | 512, 1, 3, 2, 1, 3 };
	uint[] bridge_1 = new uint[] { 2, 1, 3, 0, 1 | 64 | 256, 0, 0, 1 | 64 | 256, 0, 0, 1 | 64 | 256, 0, 6, 1, 8 };
	uint[] bridge_2 = new uint[] { 2, 1, 3, 2 | 64 | 256, 0, 0, 2 | 64 | 256, 0, 0, 2 | 64 | 256, 0, 0, 2, 7, 8 };
	uint[] bridge_3 = new uint[] { 2, 1, 3, 0, 0, 3 | 64 | 256, 0, 0, 3 | 64 | 256, 0, 0, 3 | 64 | 256, 6, 7, 3 };
	uint[] bridge_4 = new uint[] { 2, 1, 3, 0, 1 | 64 | 512, 0, 0, 1 | 64 | 512, 0, 0, 1 | 64 | 512, 0, 6, 1, 8 };
	uint[] bridge_5 = new uint[] { 2, 1, 3, 2 | 64 | 512, 0, 0, 2 | 64 | 512, 0, 0, 2 | 64 | 512, 0, 0, 2, 7, 8 };
	uint[] bridge_6 = new uint[] { 2, 1, 3, 0, 0, 3 | 64 | 512, 0, 0, 3 | 64 | 512, 0, 0, 3 | 64 | 512, 6, 7, 3 };
	uint[] bridge_7 = new uint[] { 0, 1, 3 | 64 | 512, 0, 1 | 64 | 512, 3, 0, 1, 3 | 64 | 512, 6, 1, 3 };
	uint[] bridge_8 = new uint[] { 2 | 64 | 512, 1, 0, 2, 1 | 64 | 512, 0, 2 | 64 | 512, 1, 0, 2, 1, 8 };
	uint[] bridge_9 = new uint[] { 0, 1, 3 | 64 | 256, 0, 1, 3 | 64 | 256, 0, 1, 3 | 64 | 256, 6, 1, 3 };
	uint[] bridge_10 = new uint[] { 2, 1 | 64 | 256, 0, 2, 1 | 64 | 256, 0, 2, 1 | 64 | 256, 0, 2, 1, 8 };
	uint[] jump = new uint[] { 0, 0, 0, 6, 7, 8 };
	uint[] avoid_1 = new uint[] { 2,1,3|64|512,2,1,3|64|512,2,1,3,2,1|64|512,3|16|64|256,2,1|64|512,3|16|64|256,2,1,3,2|64|512,1|16|64|256,3,2|64|512,1|16|64|256,3,2,1,3 };
	uint[] avoid_2 = new uint[] { 2|64|512,1,3,2|64|512,1,3,2,1,3,2|16|64|256,1|64|512,3,2|16|64|256,1|64|512,3,2,1,3,2,1|16|64|256,3|64|512,2,1|16|64|256,3|64|512,2,1,3 };
	uint[] avoid_3 = new uint[] { 2,1,3|64|512,2,1,3|64|512,2,1,3,2,1|64|512,3|16|64|256,2,1|64|512,3|16|64|256,2,1,3,2,1|16|64|256,3|64|512,2,1|16|64|256,3|64|512,2,1,3 };
	uint[] avoid_4 = new uint[] { 2|64|512,1,3,2|64|512,1,3,2,1,3,2|16|64|256,1|64|512,3,2|16|64|256,1|64|512,3,2,1,3,2|64|512,1|16|64|256,3,2|64|512,1|16|64|256,3,2,1,3 };
	uint[] turn_1 = new uint[] { 2, 1, 3, 4 | 64|256|512, 0, 0, 0, 0, 0, 6, 7, 8 };
	uint[] turn_2 = new uint[] { 2, 1, 3, 0, 0, 5 | 64|256|512, 0, 0, 0, 6, 7, 8 };
	uint[] turn_3 = new uint[] { 2, 1, 3, 4 | 64|256|512, 0, 5 | 16|64|256|512, 0, 0, 0, 6, 7, 8 };
	uint[] turn_4 = new uint[] { 2, 1, 3, 4 | 16|64|256|512, 0, 5 | 64|256|512, 0, 0, 0, 6, 7, 8 };
	uint[] turn_5 = new uint[] { 2, 1, 3, 4 | 64|256|512, 1, 3, 0, 1, 3, 6, 1, 3 | 64|512	};
	uint[] turn_6 = new uint[] { 2, 1, 3, 2, 1, 5 | 64|256|512, 2, 1, 0, 2 | 64|512, 1, 8 };
	uint[] turn_7 = new uint[] { 2, 1, 3, 2, 1, 5 | 16|64|256|512, 2, 1, 0, 4 | 64|256|512, 1, 8, 0, 1, 3 | 64|512, 6, 1, 3 | 64|512 };
	uint[] turn_8 = new uint[] { 2, 1, 3, 4 | 16|64|256|512, 1, 3, 0, 1, 3, 6, 1, 5 | 64|256|512, 2, 1, 0, 2, 1 | 16|64|512, 8 };
	/// <summary>
	/// Warm-up template that the first two tutorial properties play before their own tutorial
	/// template; six identical rows.
	/// </summary>
	uint[] tutorial_gap = new uint[] { 2, 1, 3,
												2, 1, 3,
												2, 1, 3,
												2, 1, 3,
												2, 1, 3,
												2, 1, 3 };
	uint[] tutorial_1 = new uint[] { 2, 1 | 8, 3,
												2, 1, 3 | 64 | 1024,
												2, 1, 3 | 64 | 512,
												2, 1, 3 | 64 | 512,
												2, 1, 3 | 64 | 512,
												2, 1, 3 | 64 | 512,
												2, 1, 3 | 64 | 512,
												2, 1, 3};

	uint[] tutorial_2 = new uint[] { 
											 2 | 16 | 64 | 512, 1 | 64 | 1024, 3 | 16 | 64 | 512,
											 2 | 16 | 64 | 512, 1 | 64 | 512, 3 | 16 | 64 | 512,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3,
											 2 | 16 | 64 | 512, 1 | 16 | 64 | 512, 3 | 64 | 1024,
											 2 | 16 | 64 | 512, 1 | 16 | 64 | 512, 3 | 64 | 512,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3,
											 2 | 64 | 1024, 1 | 16 | 64 | 512, 3 | 16 | 64 | 512,
											 2 | 64 | 512, 1 | 16 | 64 | 512, 3 | 16 | 64 | 512,
											 2 | 64 | 512, 1 | 16 | 64 | 512, 3 | 16 | 64 | 512,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3
										 };

	uint[] tutorial_3 = new uint[] {
											 2, 1, 3,
											 2, 1, 3,
											 2, 1|8, 3,
											 2, 1, 3,
											 2, 1, 3,
											 0, 0, 0,
											 6, 7, 8,
											 2, 1, 3,
											 2, 1|8, 3,
											 2, 1, 3,
											 2, 1, 3,
											 0, 0, 0,
											 6, 7, 8,
											 2, 1, 3,
											 2, 1|8, 3,
											 2, 1, 3,
											 2, 1, 3,
											 0, 0, 0,
											 6, 7, 8,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3,
											 2, 1, 3};

     /// <summary>
     /// Some cells are written as plain decimal numbers instead of | expressions; they are cast to
     /// TemplateModel.ID like every other cell.
     /// </summary>
     uint[] tutorial_4 = new uint[] {
 										 2, 1, 3,
										 2, 1, 3,
										 2, 1, 3,
										 2, 1, 3,
										 2, 1, 3,
										 2, 1 | 8, 3,
										 20482, 20481,20483,
										 36864, 12289, 36864,
										 0, 36865, 0,
										 6, 16385, 8,
										 2, 1, 3,
										 2, 1, 3,
										 2, 1, 3,
										 2, 1, 3
									 };

      uint[] tutorial_5 = new uint[] {
  										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1 | 8, 3,
 										 2, 0, 0,
 										 4098, 0, 0,
 										 2, 7, 8,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3,
 										 2, 1, 3
 									 };

	uint[] tutorial_6 = new uint[] {
											2, 1, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1 | 8, 3,
										   8194, 1, 3,
										   2, 8193, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1, 3,
										   2, 1, 3
									   };

	/// <summary>
	/// Single-row templates reached only through randomBonusTemplate, never from templateList or
	/// deathtrapList.
	/// </summary>
	uint[] bonus_1 = new uint[] {
									2, 1|32|64|256, 3
								};

	uint[] bonus_2 = new uint[] {
									2|32|64|256, 1, 3
								};

	uint[] bonus_3 = new uint[] {
									2, 1, 3|32|64|256
								};

	/// <summary>
	/// Deathtrap templates are reachable only through deathtrapList, so they only come up while
	/// isDeathtrapAvaliable is true.
	/// </summary>
	uint[] deathtrap_4 = new uint[] {
										2 | 64|512, 0, 0,
									    2 | 64|512, 7, 8 | 64|512,
									    2, 1 | 64|512, 3
									};
	uint[] deathtrap_5 = new uint[] {
										 0, 0, 3 | 64|512,
									     6, 7 | 16|64|256, 3 | 64|512,
										 2, 1 | 16|64|256, 3 | 64|512
									};
	uint[] deathtrap_6 = new uint[] {
										 0, 1, 0,
										 6 | 64|512, 1 | 64|256, 8,
										 2 | 64|512, 1 | 64|256, 3
									};
	uint[] deathtrap_7 = new uint[] {
										2 | 64|512, 0, 0,
									    2 | 64|512, 7, 8,
									    2, 1 | 16|64|512, 3 | 16|64|512
									};
	uint[] deathtrap_8 = new uint[] {
										 0, 0,  3,
									     6, 7 | 64|512, 3,
										 2 | 64|512, 1, 3
									};
	uint[] deathtrap_9 = new uint[] {
										0, 1 | 64|256, 0,
						    			6 | 16|64|256, 1 | 64|256, 8 | 16|64|256,
										2 | 16|64|256, 1 | 64|256, 3 | 16|64|256
						    		};
	uint[] deathtrap_10 = new uint[] {
	 									2,0,0,
									    2,0,0,
									    2,7,8,
									    2, 1, 3
									};
	uint[] deathtrap_11 = new uint[] {
										0,0,3|64|512,
									    0,0,3|64|512,
									    6, 7, 3|64|512,
									    2, 1 | 16|64|512, 3
									};
 uint[] deathtrap_12 = new uint[] {
										0, 1 | 64|256, 0,
									    0, 1|64|256, 0,
									    6, 1 | 64|256, 8,
									    2 | 16|64|512, 1, 3|16|64|512
									};
 uint[] deathtrap_13 = new uint[] {
										0, 0, 0,
									    6 | 16|64|256, 7, 8|64|512,
									    2|16|64|256, 1, 3 | 64|512,
									    0, 0, 0,
									    6, 7, 8,
									    2, 1, 3
									};

 uint[] deathtrap_14 = new uint[] {
										0, 0, 0,
									    6 | 64|512, 7|16|64|512, 8|16|64|512,
									    2 | 64|512, 1|16|64|512, 3|16|64|512,
									    2, 1, 3
									};
 uint[] deathtrap_15 = new uint[] {
 										0, 0, 0,
									    6, 7|64|512, 8,
									    2|16|64|256, 1|64|512, 3|16|64|256,
									    2, 1, 3
									};
 /// <summary>
 /// Obstacle templates are added to templateList, so they can be drawn in normal random play.
 /// </summary>
 uint[] obstacleTreeLeft = new uint[] {
								2, 1, 3, 2, 1, 3,
								2, 0, 0,
								4098, 0, 0,
								2|64|256, 7|16|64|256, 8,
								2 | 64|512, 7|16|64|256, 8};
 uint[] obstacleTreeRight = new uint[] {
 							  2, 1, 3, 2, 1, 3,
	 						  0, 0, 3,
	 						  0, 0, 4099,
	 						  6, 7, 3|64|512,
	 						  2, 1|64|512, 3|16|64|512};
 uint[] obstacleTunnel1 = new uint[] {
	 						2,1,3,2,1,3|16|64|256,
	 						   20482, 20481, 20483,
	 						   36864, 12289, 36864,
	 						   0, 36865, 0,
	 						   6, 16385, 8,
	 						   2, 1 | 64|512, 3,
	 						   2, 1 | 64|512, 3};
uint[] obstacleTunnel2 = new uint[] {
	 						2, 1,3,
		 					2, 1,3,
		 					20482, 20481, 20483,
		 					12290, 36864, 36864,
		 					36866, 0, 0,
		 					16386, 7, 8,
		 					2 | 64|512, 1, 3,
		 					2 | 64|512, 1, 3};
uint[] obstacleTunnel3 = new uint[] {
									2,1,3,2,1,3,
									 20482, 20481, 20483,
									 36864, 36864, 12291,
									 0, 0, 36867,
									 6, 7, 16387,
									 2, 1, 3 | 64|512,
									 2, 1, 3 | 64|512};
uint[] obstacleChicken1 = new uint[] {
	 								2, 1, 3 | 16|64|512,
		 							8194, 1, 3 | 16|64|512,
		 							2, 1, 3 | 16|64|512};
uint[] obstacleChicken3 = new uint[] {
									2, 1, 3, 
									2, 1, 8195, 
									 2, 1 | 64|256, 3};
uint[] obstacleChicken5 = new uint[] {
										2, 1, 3 | 16|64|256, 
									     8194, 1 | 64|512, 3, 
									     2, 1 | 64|512, 8195,
									     2, 1, 3};
uint[] obstacleChicken7 = new uint[] {
									2, 1, 3,
									2, 8193, 3,
 								   2, 1, 8195, 
 								   2, 1, 3};

uint[] obstacleChicken9 = new uint[] {
									2, 1, 3,
	 								2, 1, 8195, 
	 								2 | 64|512, 8193, 3,
	 								2, 1 | 64|512, 3};
/// <summary>
/// Added only to deathtrapList, unlike the obstacleChicken templates above, which are in
/// templateList.
/// </summary>
uint[] deathtrapObstacleChicken1 = new uint[] {
									2, 1, 3,
	 								2, 1, 8195, 
	 								2, 8193, 3,
	 								8194, 1, 3,
	 								2, 1, 3};

uint[] deathtrapObstacleChicken2 = new uint[] {								
	 								2, 1, 3,
	 								8194, 1, 3,
	 							   2, 8193, 3,
	 								2, 1, 8195, 
	 								2, 1, 3};

uint[] deathtrapObstacleChicken3 = new uint[] {
									2, 1, 3,
	 								2, 1, 8195, 
	 								8194, 1, 3,
	 								2, 8193, 3,
	 								2, 1, 3};


	/// <summary>
	/// Weighted pool for prepareNextNormal: the pick is uniform over entries, so a template listed
	/// more than once is proportionally more likely.
	/// </summary>
	private List<uint[]> templateList;
	/// <summary>
	/// Weighted pool for prepareNextDeathtrap, built the same way with duplicates acting as
	/// weights.
	/// </summary>
	private List<uint[]> deathtrapList;
	/// <summary>
	/// Template the next row is read from. Null means none has been chosen yet, and the row
	/// properties then pick their own starting template.
	/// </summary>
	private uint[] currentTemplate;
	/// <summary>
	/// Index of the first entry of the next row in currentTemplate, so it steps 0, 3, 6 and so on
	/// rather than counting rows.
	/// </summary>
	private int currentTemplateRow;
	/// <summary>
	/// Set by other code; while true, prepareNextTemplate sends most picks to deathtrapList.
	/// </summary>
	public bool isDeathtrapAvaliable;
	/// <summary>
	/// Rebuilt on each template row read so callers can see where turns fall in the template being
	/// played.
	/// </summary>
	public TemplateOverview templateOverview;

	void Awake () {

		// The struct's lists start out null, so they are created here before any clean call tries
		// to clear them.
		templateOverview = new TemplateOverview ();
		templateOverview.leftTurnsAt = new List<int> ();
		templateOverview.rightTurnsAt = new List<int> ();

		// First block of 45 entries. With the second block of 48 the list holds 93, and jump
		// appears four times in total, giving it 4 in 93 of the non-bonus normal picks.
		templateList = new List<uint[]>();
		templateList.Add(filler);
		templateList.Add(sameLane3_1);
		templateList.Add(sameLane3_2);
		templateList.Add(sameLane3_3);
		templateList.Add(sameLaneWrong_1);
		templateList.Add(sameLaneWrong_2);
		templateList.Add(sameLaneWrong_3);
		templateList.Add(zigzag_1);
		templateList.Add(zigzag_2);
		templateList.Add(zigzag_3);
		templateList.Add(zigzag_4);
		templateList.Add(bridge_1);
		templateList.Add(bridge_2);
		templateList.Add(bridge_3);
		templateList.Add(bridge_4);
		templateList.Add(bridge_5);
		templateList.Add(bridge_6);
		templateList.Add(bridge_7);
		templateList.Add(bridge_8);
		templateList.Add(bridge_9);
		templateList.Add(bridge_10);
		templateList.Add(jump);
		templateList.Add(jump);
		templateList.Add(avoid_1);
		templateList.Add(avoid_2);
		templateList.Add(avoid_3);
		templateList.Add(avoid_4);
		templateList.Add(turn_1);
		templateList.Add(turn_2);
		templateList.Add(turn_3);
		templateList.Add(turn_4);
		templateList.Add(turn_5);
		templateList.Add(turn_6);
		templateList.Add(turn_7);
		templateList.Add(turn_8);	
		templateList.Add(obstacleTunnel1);		
		templateList.Add(obstacleTunnel2);		
		templateList.Add(obstacleTunnel3);		
		templateList.Add(obstacleTreeLeft);		
		templateList.Add(obstacleTreeRight);		
		templateList.Add(obstacleChicken1);		
		templateList.Add(obstacleChicken3);		
		templateList.Add(obstacleChicken5);		
		templateList.Add(obstacleChicken7);		
		templateList.Add(obstacleChicken9);		

		// Second block repeats most of the first, leaves out the chicken obstacles, and adds extra
		// copies of some zigzag, bridge, tunnel and tree templates, which raises their weight.
		templateList.Add(filler);
		templateList.Add(sameLane3_1);
		templateList.Add(sameLane3_2);
		templateList.Add(sameLane3_3);
		templateList.Add(sameLaneWrong_1);
		templateList.Add(sameLaneWrong_2);
		templateList.Add(sameLaneWrong_3);
		templateList.Add(zigzag_1);
		templateList.Add(zigzag_2);
		templateList.Add(zigzag_3);
		templateList.Add(zigzag_4);
		templateList.Add(bridge_1);
		templateList.Add(bridge_2);
		templateList.Add(bridge_3);
		templateList.Add(bridge_4);
		templateList.Add(bridge_5);
		templateList.Add(bridge_6);
		templateList.Add(bridge_7);
		templateList.Add(bridge_8);
		templateList.Add(bridge_9);
		templateList.Add(bridge_10);
		templateList.Add(jump);
		templateList.Add(jump);
		templateList.Add(avoid_1);
		templateList.Add(avoid_2);
		templateList.Add(avoid_3);
		templateList.Add(avoid_4);
		templateList.Add(turn_1);
		templateList.Add(turn_2);
		templateList.Add(turn_3);
		templateList.Add(turn_4);
		templateList.Add(turn_5);
		templateList.Add(turn_6);
		templateList.Add(turn_7);
		templateList.Add(turn_8);	
		templateList.Add(zigzag_2);
		templateList.Add(zigzag_3);
		templateList.Add(zigzag_4);
		templateList.Add(bridge_1);
		templateList.Add(bridge_2);
		templateList.Add(bridge_3);
		templateList.Add(obstacleTunnel1);		
		templateList.Add(obstacleTunnel2);		
		templateList.Add(obstacleTunnel3);		
		templateList.Add(obstacleTreeLeft);		
		templateList.Add(obstacleTreeRight);
		templateList.Add(obstacleTreeLeft);		
		templateList.Add(obstacleTreeRight);

		// Holds 18 entries; deathtrap_10, 11 and 12 are listed twice, so each has a 2 in 18 chance
		// when a deathtrap template is drawn.
		deathtrapList = new List<uint[]>();
		deathtrapList.Add(deathtrap_4);		
		deathtrapList.Add(deathtrap_5);		
		deathtrapList.Add(deathtrap_6);		
		deathtrapList.Add(deathtrap_7);		
		deathtrapList.Add(deathtrap_8);
		deathtrapList.Add(deathtrap_9);
		deathtrapList.Add(deathtrap_10);
		deathtrapList.Add(deathtrap_11);
		deathtrapList.Add(deathtrap_12);
		deathtrapList.Add(deathtrap_13);
		deathtrapList.Add(deathtrap_14);
		deathtrapList.Add(deathtrap_15);

		deathtrapList.Add(deathtrapObstacleChicken1);		
		deathtrapList.Add(deathtrapObstacleChicken2);		
		deathtrapList.Add(deathtrapObstacleChicken3);		
		deathtrapList.Add(deathtrap_10);		
		deathtrapList.Add(deathtrap_11);		
		deathtrapList.Add(deathtrap_12);
		// Only normal templates are drawn until other code enables deathtraps.
		isDeathtrapAvaliable = false;
	}	

	/// <summary>
	/// Plays tutorial_gap rows first, then switches to tutorial_1. The end-of-template branch
	/// reloads tutorial_1 every time, so tutorial_1 repeats from its first row for as long as this
	/// property is read.
	/// </summary>
	public TemplateModel.ID[] nextTutorial1TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_gap;
				currentTemplateRow = 0;
			}
			// Reads three entries at the cursor; the template length must be a multiple of three
			// or the last read goes out of range.
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			// The overview is built before the cursor moves and before any template switch below,
			// so it describes the template the returned row came from.
			prepareOverview ();
			currentTemplateRow += 3;
			// Converts the advanced entry index back to the row just returned. For the first row
			// the index goes from 0 to 3, and floor(3/3) - 1 = 0.
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			// Once the index reaches the length, the cursor moves to the next template at entry 0.
			// The overview still describes the finished template until the next read rebuilds it.
			if (currentTemplateRow >= currentTemplate.Length) {
				currentTemplate = tutorial_1;
				currentTemplateRow = 0;
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Same cursor logic as nextTutorial1TemplateRow, except that after tutorial_gap it moves to
	/// tutorial_2, which then repeats.
	/// </summary>
	public TemplateModel.ID[] nextTutorial2TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_gap;
				currentTemplateRow = 0;
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				currentTemplate = tutorial_2;
				currentTemplateRow = 0;
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Starts directly at tutorial_3 with no gap rows and moves on to tutorial_4, which then
	/// repeats.
	/// </summary>
	public TemplateModel.ID[] nextTutorial3TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_3;
				currentTemplateRow = 0;
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				currentTemplate = tutorial_4;
				currentTemplateRow = 0;
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Starts at tutorial_4 and moves on to tutorial_5, which then repeats. The cursor is shared,
	/// so calling this without resetTutorialTemplate continues whatever template is current, such
	/// as the tutorial_4 left behind by nextTutorial3TemplateRow.
	/// </summary>
	public TemplateModel.ID[] nextTutorial4TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_4;
				currentTemplateRow = 0;
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				currentTemplate = tutorial_5;
				currentTemplateRow = 0;
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Starts at tutorial_5 and moves on to tutorial_6, which then repeats.
	/// </summary>
	public TemplateModel.ID[] nextTutorial5TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_5;
				currentTemplateRow = 0;
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				currentTemplate = tutorial_6;
				currentTemplateRow = 0;
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Starts at tutorial_6 and, when it ends, hands over to prepareNextTemplate, so later rows
	/// come from random templates as in nextTemplateRow.
	/// </summary>
	public TemplateModel.ID[] nextTutorial6TemplateRow {
		get {
			if (currentTemplate == null) {
				currentTemplate = tutorial_6;
				currentTemplateRow = 0;
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				prepareNextTemplate ();
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Clearing currentTemplate lets the next tutorial property choose its own starting template;
	/// otherwise the shared cursor carries on where it was.
	/// </summary>
	public void resetTutorialTemplate () {
		currentTemplate = null;
		currentTemplateRow = 0;
	}

	/// <summary>
	/// Rewinds to the first row of the current template without choosing a new one, so the same
	/// template plays again from its start.
	/// </summary>
	public void resetBeforeTurn () {
		currentTemplateRow = 0;
	}

	/// <summary>
	/// Main random path: it picks a template on first use and again whenever the current one runs
	/// out, so each read finds a template to read from.
	/// </summary>
	public TemplateModel.ID[] nextTemplateRow {
		get {
			if (currentTemplate == null) {
				prepareNextTemplate ();
			}
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)currentTemplate[currentTemplateRow],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 1],
				(TemplateModel.ID)currentTemplate[currentTemplateRow + 2]
			};
			prepareOverview ();
			currentTemplateRow += 3;
			templateOverview.currentRow = (int)Mathf.Floor (currentTemplateRow / 3f) - 1;
			if (currentTemplateRow >= currentTemplate.Length) {
				prepareNextTemplate ();
			}
			return toReturn;
		}
	}

	/// <summary>
	/// Returns emptyStartRow without moving the cursor. The overview is reset to a single row with
	/// no turns, and clean sets currentRow to 0.
	/// </summary>
	public TemplateModel.ID[] nextTemplateRowAsEmpty {
		get {
			templateOverview.clean ();
			templateOverview.rowCount = 1;
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)emptyStartRow [0],
				(TemplateModel.ID)emptyStartRow [1],
				(TemplateModel.ID)emptyStartRow [2]
			};
			return toReturn;
		}
	}

	/// <summary>
	/// Same as nextTemplateRowAsEmpty but returns afterTurnRow.
	/// </summary>
	public TemplateModel.ID[] nextTemplateRowAsAfterTurn {
		get {
			templateOverview.clean ();
			templateOverview.rowCount = 1;
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)afterTurnRow [0],
				(TemplateModel.ID)afterTurnRow [1],
				(TemplateModel.ID)afterTurnRow [2]
			};
			return toReturn;
		}
	}

	/// <summary>
	/// Same again with emptyRow. The template cursor stays where it was, so a later nextTemplateRow
	/// resumes mid-template.
	/// </summary>
	public TemplateModel.ID[] nextTemplateRowAsAfterTurnEmpty {
		get {
			templateOverview.clean ();
			templateOverview.rowCount = 1;
			TemplateModel.ID[] toReturn = new TemplateModel.ID[] {
				(TemplateModel.ID)emptyRow[0],
				(TemplateModel.ID)emptyRow[1],
				(TemplateModel.ID)emptyRow[2]
			};
			return toReturn;
		}
	}

	/// <summary>
	/// With deathtraps enabled, 70% of picks go to prepareNextDeathtrap and 30% to
	/// prepareNextNormal. Counting the bonus chances inside each, a bonus row is chosen 0.7 × 0.1 +
	/// 0.3 × 0.05 = 8.5% of the time.
	/// </summary>
	public void prepareNextTemplate () {
		if (!isDeathtrapAvaliable) {
			prepareNextNormal ();
		} else {
			if (Random.Range(0f, 1f) < .7f) {
				prepareNextDeathtrap ();
			} else {
				prepareNextNormal ();
			}
		}
	}

	/// <summary>
	/// Gives a 5% chance of a single-row bonus, otherwise a uniform pick over templateList entries.
	/// Random.Range with ints excludes the upper bound, so every index from 0 to Count - 1 can come
	/// up.
	/// </summary>
	void prepareNextNormal () {
		float modifier = Random.Range (0f, 1f);
		if (modifier < .05f) {
			currentTemplate = randomBonusTemplate ();
		} else {
			currentTemplate = templateList [Random.Range (0, templateList.Count)];
		}
		// The new template is then read from its first row rather than from the old template's
		// offset.
		currentTemplateRow = 0;
	}

	/// <summary>
	/// Gives a 10% chance of a bonus row, otherwise a uniform pick over deathtrapList entries, then
	/// restarts at entry 0.
	/// </summary>
	void prepareNextDeathtrap () {
		if (Random.Range (0f, 1f) < .1f) {
			currentTemplate = randomBonusTemplate ();
		} else {
			currentTemplate = deathtrapList [Random.Range (0, deathtrapList.Count)];
		}
		currentTemplateRow = 0;
	}

	/// <summary>
	/// Splits the roll at 0.3 and 0.6, giving bonus_1 and bonus_2 about 30% each and bonus_3 about
	/// 40%.
	/// </summary>
	uint[] randomBonusTemplate () {
		float modifier = Random.Range (0f, 1f);
		uint[] toReturn;
		if (modifier < .3f) {
			toReturn = bonus_1;
		} else if (modifier < .6f) {
			toReturn = bonus_2;
		} else {
			toReturn = bonus_3;
		}
		return toReturn;
	}

	/// <summary>
	/// Scans every full row of currentTemplate but tests only the left and right cells; the middle
	/// cell is never checked.
	/// </summary>
	void prepareOverview () {
		templateOverview.clean ();
		// Counts rows, not entries: a 12-entry template gives 4, so rows 0 to 3 are scanned.
		templateOverview.rowCount = (int)Mathf.Floor (currentTemplate.Length / 3f);
		for (int i = 0; i < templateOverview.rowCount; i++) {
			TemplateModel.ID left = (TemplateModel.ID)currentTemplate[i * 3];
			TemplateModel.ID right = (TemplateModel.ID)currentTemplate[i * 3 + 2];
			// Masking with MaskRail discards the other bits joined into the cell, so the test
			// matches whenever the rail part equals the turn value, whatever else the cell
			// carries.
			if ((left & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailTurnLeft) {
				templateOverview.leftTurnsAt.Add (i);
			}
			if ((right & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailTurnRight) {
				templateOverview.rightTurnsAt.Add (i);
			}
		}
	}
}
