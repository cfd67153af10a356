using UnityEngine;

/// <summary>
/// A grid of weights over the arena floor (X and Z), centred on this object. Events such as a bike
/// dying add to the cell where they happen, and a little to the cells around it; the AI asks what lies
/// ahead of it in a direction.
/// </summary>
[System.Serializable]
public class InfluenceMap : MonoBehaviour {
	// Side of the square area covered, in world units, and of one cell.
	public float size = 200.0f;
	public float cellSize = 5.0f;
	// Share of an increment that each of the eight neighbouring cells gets.
	public float spread = 0.25f;
	// How many cells GetCost looks ahead.
	public int lookAheadCells = 4;

	private float[,] weights;
	private int cellsPerSide;
	private float cell;

	public void Awake () {
		Build();
	}

	private void Build () {
		cell = Mathf.Max(cellSize, 0.01f);
		cellsPerSide = Mathf.Max(1, Mathf.CeilToInt(size / cell));
		weights = new float[cellsPerSide, cellsPerSide];
	}

	public void IncrementWeight (Vector2 positionXZ, float amount) {
		if (weights == null) {
			Build();
		}
		int x, z;
		if (!CellAt(positionXZ, out x, out z)) {
			return;
		}
		for (int dx = -1; dx <= 1; dx++) {
			for (int dz = -1; dz <= 1; dz++) {
				int cx = x + dx, cz = z + dz;
				if (cx < 0 || cz < 0 || cx >= cellsPerSide || cz >= cellsPerSide) {
					continue;
				}
				weights[cx, cz] += (dx == 0 && dz == 0) ? amount : amount * spread;
			}
		}
	}

	/// <summary>
	/// The weights of the cells ahead of positionXZ along direction (its X and Z), the nearer ones
	/// counting more: cell i ahead weighs 1/i. Cells off the map count as 0. A direction with no
	/// horizontal part looks at the position's own cell only.
	/// </summary>
	public float GetCost (Vector2 positionXZ, Vector3 direction) {
		if (weights == null) {
			Build();
		}
		Vector2 step = new Vector2(direction.x, direction.z);
		if (step.sqrMagnitude < 0.000001f) {
			return WeightAt(positionXZ);
		}
		step = step * (cell / step.magnitude);
		
		float cost = 0.0f;
		for (int i = 1; i <= lookAheadCells; i++) {
			cost += WeightAt(positionXZ + step * i) / i;
		}
		return cost;
	}

	private float WeightAt (Vector2 positionXZ) {
		int x, z;
		return CellAt(positionXZ, out x, out z) ? weights[x, z] : 0.0f;
	}

	private bool CellAt (Vector2 positionXZ, out int x, out int z) {
		Vector3 centre = transform.position;
		float half = cellsPerSide * cell * 0.5f;
		x = Mathf.FloorToInt((positionXZ.x - centre.x + half) / cell);
		z = Mathf.FloorToInt((positionXZ.y - centre.z + half) / cell);
		return x >= 0 && z >= 0 && x < cellsPerSide && z < cellsPerSide;
	}
}
