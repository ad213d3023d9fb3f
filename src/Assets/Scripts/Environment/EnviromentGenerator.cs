/*
 * Places scenery pieces along each side of the track row by row, using a per-side counter of how
 * many more rows the last piece still covers. When a side is free, it picks a random length no
 * longer than the rows left in the template, the distance to the next turn on that side, or
 * maxRowCountForSinglePiece. When none of those allow a length of one row or more, it places a
 * turn piece. Pieces are parented to one container per row, aligned with the row. Both counters
 * drop every call, so generateRow must run once per row, in order.
 */
using UnityEngine;

public class EnviromentGenerator : MonoBehaviour
{
	private EnviromentModel envModel;
	public GameObject	activatedPieces;

	public int	maxRowCountForSinglePiece;

	/// <summary>
	/// Rows the current left/right piece still covers; a side gets a new piece only when its count
	/// is 0 or less.
	/// </summary>
	int	leftOccupiedForRowsCount, rightOccupiedForRowsCount;
	public GameObject	debugLeftTemplate, debugRightTemplate;

	//
	//=====================================================================
	// Mono functions
	void	Awake() {
		this.leftOccupiedForRowsCount = 0;
		this.rightOccupiedForRowsCount = 0;
		this.envModel = this.GetComponent<EnviromentModel>();
	}

	public void	generateRow(RowVO row, RailTemplatePlayer.TemplateOverview overview) {
		GameObject container = null;

		Enviroment env;
		int	theoreticalCount;
		int count;
		int	longestPieceInContainer = 0;

		// left
		if (this.leftOccupiedForRowsCount <= 0) {		
			// Starts from the rows left in the template and is then shortened to the nearest turn.
			theoreticalCount = overview.rowCount - overview.currentRow;
			
			// check for coming turns
			for (int i = 0, max = overview.leftTurnsAt.Count; i < max; i++) {
				// Example: at currentRow 3 with a left turn at row 7, the limit becomes 4; turns
				// behind the current row are ignored.
				if (overview.currentRow <= overview.leftTurnsAt[i] && theoreticalCount > (overview.leftTurnsAt[i] - overview.currentRow)) {
					theoreticalCount = (overview.leftTurnsAt[i] - overview.currentRow);
				}
			}

			// clamp to avoid littering
			if (theoreticalCount > this.maxRowCountForSinglePiece) {
				theoreticalCount = this.maxRowCountForSinglePiece;
			}

			// A limit of 0 or less, as when a turn sits on this row or the template has ended,
			// places a turn piece instead.
			if (theoreticalCount > 0) {
				// Flooring a value from 1 to n + 0.9999 gives a whole number from 1 to n; for n =
				// 3 that is 1, 2 or 3.
				count = (int)Mathf.Floor(Random.Range(1f, theoreticalCount + 0.9999f));
				env = this.envModel.getEnviroment(count, EnviromentModel.Side.Left);
				if (longestPieceInContainer < env.rowLength) {
					longestPieceInContainer = env.rowLength;
				}
				// The side stays occupied for the piece's own rowLength, which can differ from the
				// requested count.
				this.leftOccupiedForRowsCount = env.rowLength;
			}
			else {
				env = this.envModel.getTurn(EnviromentModel.Side.Left);
				// A turn piece covers only this row.
				this.leftOccupiedForRowsCount = 1;
			}

			// create container (if not existent) and position on it
			if (container == null) {
				container = this.createContainer(row);
			}

			env.transform.parent = container.transform;
			env.transform.localPosition = Vector3.zero;
			env.transform.localRotation = Quaternion.identity;

		} // end, left


		// right
		if (this.rightOccupiedForRowsCount <= 0) {		
			theoreticalCount = overview.rowCount - overview.currentRow;
			
			// check for coming turns
			for (int i = 0, max = overview.rightTurnsAt.Count; i < max; i++) {
				if (overview.currentRow <= overview.rightTurnsAt[i] && theoreticalCount > (overview.rightTurnsAt[i] - overview.currentRow)) {
					theoreticalCount = (overview.rightTurnsAt[i] - overview.currentRow);
				}
			}


			// clamp to avoid littering
			if (theoreticalCount > this.maxRowCountForSinglePiece) {
				theoreticalCount = this.maxRowCountForSinglePiece;
			}

			if (theoreticalCount > 0) {
				count = (int)Mathf.Floor(Random.Range(1f, theoreticalCount + 0.9999f));
				env = this.envModel.getEnviroment(count, EnviromentModel.Side.Right);
				if (longestPieceInContainer < env.rowLength) {
					longestPieceInContainer = env.rowLength;
				}
				this.rightOccupiedForRowsCount = env.rowLength;
			}
			else {
				env = this.envModel.getTurn(EnviromentModel.Side.Right);
				Vector3 localColor = env.transform.localScale;
				env.transform.localScale = localColor;

				this.rightOccupiedForRowsCount = 1;
			}

			// create container (if not existent) and position on it
			if (container == null) {
				container = this.createContainer(row);
			}
			
			env.transform.parent = container.transform;
			env.transform.localPosition = Vector3.zero;
			env.transform.localRotation = Quaternion.identity;
		} // end, right

		// The container records the longest piece placed on this row.
		if (container != null) {
			EnviromentContainer ec = container.GetComponent<EnviromentContainer>();
			ec.rowLength = longestPieceInContainer;
			ec.passedRowBeforeNumRows = 0;
		}

		// Both counters drop on every call, even for a side that placed nothing, so a count of 1
		// frees that side on the next row.
		this.leftOccupiedForRowsCount--;
		this.rightOccupiedForRowsCount--;
	}

	
	/// <summary>
	/// The container copies the row container's world position and rotation and is linked back
	/// through row.enviromentContainer.
	/// </summary>
	GameObject	createContainer(RowVO row) {
		GameObject enviromentContainer = this.envModel.requestContainer();
		row.enviromentContainer = enviromentContainer.GetComponent<EnviromentContainer>();
		enviromentContainer.transform.position = row.container.transform.position;
		enviromentContainer.transform.rotation = row.container.transform.rotation;

		return enviromentContainer;
	}
}
