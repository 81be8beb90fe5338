using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain editor the brush paints for: its full image size in cells maps each painted cell to
/// its pixel, and GenerateSquares carries the squares the preview colliders are built from.
/// </summary>
public class MechanicInfantryTerrainEditor : MonoBehaviour
{
	public int fullImageSizeH;
	public int fullImageSizeV;

	/// <summary>
	/// Cells xmin..xmax-1 by ymin..ymax-1.
	/// </summary>
	[System.Serializable]
	public class mySquare
	{
		public int xmin;
		public int xmax;
		public int ymin;
		public int ymax;
	}

	[System.Serializable]
	public class GenerateSquares
	{
		public List<mySquare> squareList = new List<mySquare>();
	}
}
