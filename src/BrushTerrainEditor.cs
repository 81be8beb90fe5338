/*
 * Shows painted terrain cells as unit quads, split into 25-by-25-cell chunks so that an edit
 * rebuilds only the chunk it touched, and can add box colliders over rectangles.
 * BrushPaintingPreview owns a growable 2D grid of BrushPreviewMesh children. It sends each
 * AddPoint or RemovePoint to the chunk holding that cell and marks itself stale. Callers then call
 * RefreshMesh, which asks every chunk to rebuild, though only chunks that changed do work. A chunk
 * whose last point is removed destroys its own GameObject, and when no chunk remains the preview
 * destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BrushPaintingPreview : MonoBehaviour 
{
	[System.Serializable]
	private class previewMeshTabWrapper : tab2DWrapper<BrushPreviewMesh>
	{
		public previewMeshTabWrapper(int w, int h) : base(w, h)
		{}
	}
	
	[SerializeField] [HideInInspector] private	bool					m_hidden;
	
	[HideInInspector][SerializeField] private bool collidersToggle;
	
	
	/// <summary>
	/// Handed to each chunk when it is created; chunks already in the grid keep the editor they
	/// were given.
	/// </summary>
	[SerializeField][HideInInspector] private	MechanicInfantryTerrainEditor		m_terrainEditor;
	[SerializeField][HideInInspector] private 	previewMeshTabWrapper	previewMeshTab = new previewMeshTabWrapper(0,0);
	/// <summary>
	/// Cleared by any AddPoint or RemovePoint; RefreshMesh does nothing while it is true.
	/// </summary>
	[HideInInspector][SerializeField] private	bool				updated = true;
	/// <summary>
	/// Objects built by the last GenerateColliders call, which destroys and replaces them on the
	/// next call.
	/// </summary>
	[HideInInspector][SerializeField] private	GameObject[]		colliderTab = new GameObject[0];
	
	
	/// <summary>
	/// Assigns through meshRenderer.material, so each chunk gets its own material instance rather
	/// than sharing the asset.
	/// </summary>
	public Material		previewMaterial
	{
		set
		{
			for (int y = 0; y < previewMeshTab.height; y++)
				for (int x = 0; x < previewMeshTab.width; x++)
					if (previewMeshTab[x,y] != null)
						previewMeshTab[x,y].meshRenderer.material = value;
		}
	}
	
	public bool			hidden
	{
		get { return m_hidden; }
		set
		{
			// New chunks copy m_hidden when they are created, so storing it first keeps later
			// chunks consistent with existing ones.
			m_hidden = value;
			for (int y = 0; y < previewMeshTab.height; y++)
				for (int x = 0; x < previewMeshTab.width; x++)
					if (previewMeshTab[x,y] != null)
						previewMeshTab[x,y].hidden = value;	
		}
	}

	public MechanicInfantryTerrainEditor terrainEditor
	{
		set { m_terrainEditor = value; }
	}

	public void	AddPoint(int x, int y)
	{
		// The chunk is chosen from the cell, but the cell keeps its absolute coordinates for
		// vertex placement.
		getPreviewMesh(x,y).AddPoint(x,y);
		updated = false;
	}
	
	/// <summary>
	/// Integer division by 25 gives the chunk index, so cell (57, 3) lands in chunk (2, 0). If the
	/// grid is 1 by 1, it grows to 3 by 1, old entries keep their indices, and new slots stay null
	/// until one of their cells is touched.
	/// </summary>
	private	BrushPreviewMesh	getPreviewMesh(int x, int y)
	{
		x /= 25;
		y /= 25;
			
		if (x+1 > previewMeshTab.width || y+1 > previewMeshTab.height)
		{
			previewMeshTabWrapper	newtab = new previewMeshTabWrapper((x + 1 > previewMeshTab.width ? x + 1 : previewMeshTab.width), (y + 1 > previewMeshTab.height ? y + 1 : previewMeshTab.height));
			
			for (int j = 0; j < newtab.height; j++)
				for (int i = 0; i < newtab.width; i++)
					if (i < previewMeshTab.width && j < previewMeshTab.height)
						newtab[i,j] = previewMeshTab[i,j];
			
			previewMeshTab = newtab;
		}
		
		if (previewMeshTab[x, y] == null)
		{
			// Chunks are created lazily and parented under this object, inheriting its transform.
			GameObject newgo = new GameObject("brush_preview_Mesh");
			
			previewMeshTab[x, y] = newgo.AddComponent<BrushPreviewMesh>();
			previewMeshTab[x, y].terrainEditor = m_terrainEditor;
			previewMeshTab[x, y].hidden = m_hidden;
			newgo.transform.parent = transform;
		}
		
		return previewMeshTab[x, y];
	}
	
	public void	RemovePoint(int x, int y)
	{
		// Removing from an untouched area first creates an empty chunk, which then destroys
		// itself. A destroyed chunk's slot compares equal to null under Unity's object equality,
		// which RefreshMesh relies on.
		getPreviewMesh(x, y).RemovePoint(x, y);
		
		updated = false;
	}
	
	public void	RefreshMesh(Material mat)
	{
	    if (updated)
			return;
	 	
	    bool allNull = true;
	 	
		for (int j = 0; j < previewMeshTab.height; j++)
		{
			for (int i = 0; i < previewMeshTab.width; i++)
			{
				if (previewMeshTab[i, j] != null)
				{
					allNull = false;
					// The material is passed down and set as each rebuilt chunk's shared material.
					previewMeshTab[i, j].RefreshMesh(mat);
				}
			}
		}
		
		// Every chunk has removed its last point and destroyed itself, so the preview removes its
		// own GameObject.
		if (allNull)
			DestroyMe();
		
		updated = true;
	}
	
	
	public void DestroyMe()
	{
		for (int j = 0; j < previewMeshTab.height; j++)
			for (int i = 0; i < previewMeshTab.width; i++)
				if (previewMeshTab[i, j] != null)
					previewMeshTab[i, j].DestroyMe();
		
		// DestroyImmediate acts at once and also works in edit mode, where Destroy is not allowed.
		DestroyImmediate(this.gameObject);
	}
	
	/// <summary>
	/// Destroys the previous colliders, then builds one BoxCollider per rectangle in gs.squareList.
	/// </summary>
	public void GenerateColliders(MechanicInfantryTerrainEditor.GenerateSquares gs)
	{
		int i = 0;

		for (i = 0; i < colliderTab.Length; ++i)
			DestroyImmediate(colliderTab[i]);
		
		colliderTab = new GameObject[gs.squareList.Count];
		
		i = 0;
		gs.squareList.ForEach(delegate(MechanicInfantryTerrainEditor.mySquare s)
		{
			GameObject newgo = new GameObject("Collider"+(i+1));
			
			newgo.transform.parent = transform;
			// Cells are unit squares centred on integer coordinates, and xmax and ymax are
			// exclusive. For xmin 2 and xmax 6, the centre is 2 + 3/2 = 3.5 and the size is 4,
			// spanning 1.5 to 5.5, exactly cells 2 through 5.
			newgo.transform.position = new Vector3(s.xmin + (s.xmax - s.xmin - 1) / 2.0f, s.ymin + (s.ymax - s.ymin - 1) / 2.0f, 0);
			BoxCollider bc = newgo.AddComponent<BoxCollider>();
			bc.size = new Vector3(s.xmax - s.xmin, s.ymax - s.ymin, 1);
			// New colliders follow the current toggle, so ToggleColliders can skip work when the
			// value does not change.
			bc.enabled = collidersToggle;
			colliderTab[i++] = newgo;
			newgo.transform.parent = transform;
		});
	}
	
	public void ToggleColliders(bool b)
	{
		if (collidersToggle == b)
			return;
		
		collidersToggle = b;

		for (int i = 0; i < colliderTab.Length; ++i)
			colliderTab[i].GetComponent<BoxCollider>().enabled = b;
	}
}


[System.Serializable]
public class BrushPreviewMesh : MonoBehaviour
{
	/// <summary>
	/// One painted cell with its quad corners precomputed in the order bottom-left, top-left,
	/// bottom-right, top-right, which RefreshMesh's triangle indices depend on.
	/// </summary>
	[System.Serializable] private class point
	{
		[SerializeField] public int x;
		[SerializeField] public int y;
		
		[SerializeField] public	Vector3[] vertices = new Vector3[4];
		
		public	point(int x, int y)
		{
			this.x = x;
			this.y = y;
			
			vertices[0] = new Vector3(x - 0.5f, y - 0.5f, 0);
			vertices[1] = new Vector3(x - 0.5f, y + 0.5f, 0);
			vertices[2] = new Vector3(x + 0.5f, y - 0.5f, 0);
			vertices[3] = new Vector3(x + 0.5f, y + 0.5f, 0);
		}
	}
	
	#region Attributes

	/// <summary>
	/// Cached by the meshFilter property, which fetches or adds the component on first use.
	/// </summary>
	[SerializeField][HideInInspector] private	MeshFilter		_meshFilter;
	
	[HideInInspector][SerializeField] private	MeshRenderer	_meshRenderer;
	[HideInInspector][SerializeField] private	bool			m_hidden;
	
	/// <summary>
	/// Kept while hidden clears the filter, so unhiding restores it without a rebuild.
	/// </summary>
	[SerializeField][HideInInspector] private	Mesh						currentMesh;
	[HideInInspector][SerializeField] private	MechanicInfantryTerrainEditor		m_terrainEditor;
	[SerializeField][HideInInspector] private	bool						updated = true;
	[HideInInspector][SerializeField] private	System.Collections.Generic.List<point>	pointList = new System.Collections.Generic.List<point>();
	
	#endregion

	#region Properties
	
	public MeshFilter	meshFilter
	{
		get 
		{
			if (_meshFilter == null)
			{
				_meshFilter = gameObject.GetComponent<MeshFilter>();

				if (_meshFilter == null)
				{
					_meshFilter = gameObject.AddComponent<MeshFilter>();
				}
			}
			return _meshFilter;
		}
	}

	public MeshRenderer	meshRenderer
	{
		get 
		{
			if (_meshRenderer == null)
			{
				_meshRenderer = gameObject.GetComponent<MeshRenderer>();
				
				if (_meshRenderer == null)
				{
					_meshRenderer = gameObject.AddComponent<MeshRenderer>();
				}
			}
			return _meshRenderer;
		}
	}

	public bool			hidden
	{
		get { return m_hidden; }
		set
		{
			m_hidden = value;
            
			// Hiding detaches the mesh from the filter rather than disabling the renderer.
			if (m_hidden)
			    meshFilter.sharedMesh = null;
			else
				meshFilter.sharedMesh = currentMesh;
		}
	}
	
	public MechanicInfantryTerrainEditor terrainEditor
	{
		set { m_terrainEditor = value; }
	}
	
	#endregion

	/// <summary>
	/// Generated meshes are not assets and must be freed by hand, hidden or not.
	/// </summary>
	void		OnDestroy()
	{
		DestroyImmediate(currentMesh);
	}
	
	#region Methods
	
	public void	AddPoint(int x, int y)
	{
		point	p = new point(x, y);
		
		pointList.Add(p);
		updated = false;
	}
	
	public bool	RemovePoint(int x, int y)
	{
		// Removes every entry at that cell, so duplicates from repeated AddPoint calls all go.
		// updated is cleared only when something matched.
		pointList.RemoveAll(delegate(point p) { if (p.x == x && p.y == y) { updated = false; return true; } return false; });
		// An empty chunk removes its GameObject and returns false, so callers must not use it
		// afterwards.
		if (pointList.Count == 0)
		{
			DestroyMe();
			return false;
		}
		return true;
	}
	
	public void	RefreshMesh(Material mat)
	{
		// Skipped when there are no points, nothing changed, or no terrain editor is set to size
		// the UVs.
		if (pointList.Count == 0 || updated || m_terrainEditor == null)
			return;
		
		Mesh	newmesh = new Mesh();
		
		newmesh.Clear();
		
		Vector3[]	vertices = new Vector3[pointList.Count * 4];
		int[]		triangles = new int[pointList.Count * 6];
		Vector2[]	uvs = new Vector2[pointList.Count * 4];
		int			idx = 0;
		int			tidx = 0;
		
		pointList.ForEach(delegate(point p)
		{
			// Two triangles per cell, (0,1,2) and (2,1,3) relative to the quad's first vertex,
			// share a diagonal to cover the square.
			triangles[tidx] = idx;
			triangles[tidx + 1] = idx + 1;
			triangles[tidx + 2] = idx + 2;
			triangles[tidx + 3] = idx + 2;
			triangles[tidx + 4] = idx + 1;
			triangles[tidx + 5] = idx + 3;
			tidx += 6;
			
			vertices[idx] = p.vertices[0];
            // UVs map the cell to its fraction of the full image: cell (10, 20) with
            // fullImageSizeH 100 and fullImageSizeV 50 spans (0.1, 0.4) to (0.11, 0.42).
            Vector2 topLeft = new Vector2(p.x / (float)m_terrainEditor.fullImageSizeH, p.y / (float)m_terrainEditor.fullImageSizeV);
            Vector2 bottomRight = new Vector2((p.x + 1) / (float)m_terrainEditor.fullImageSizeH, (p.y + 1) / (float)m_terrainEditor.fullImageSizeV);
			uvs[idx] = topLeft;
			idx++;
			vertices[idx] = p.vertices[1];
			uvs[idx] = new Vector2(topLeft.x, bottomRight.y);
			idx++;
			vertices[idx] = p.vertices[2];
			uvs[idx] = new Vector2(bottomRight.x, topLeft.y);
			idx++;
			vertices[idx] = p.vertices[3];
			uvs[idx] = bottomRight;
			idx++;
		});
		
		// Vertices are set before triangles because Unity rejects triangle indices beyond the
		// current vertex count.
		newmesh.vertices = vertices;
		newmesh.uv = uvs;
		newmesh.triangles = triangles;
		
		newmesh.RecalculateNormals();
		newmesh.Optimize();
		
		// The old mesh is destroyed only after the filter has switched to the new one, so the
		// filter never holds a destroyed mesh.
		Mesh	tmp = currentMesh;
		
		currentMesh = newmesh;
		
		if (!hidden)
			meshFilter.sharedMesh = newmesh;
		
		DestroyImmediate(tmp);
			
		meshRenderer.sharedMaterial = mat;
		
		updated = true;
	}
	
	public void	DestroyMe()
	{
		DestroyImmediate(this.gameObject);
	}
	
	#endregion
}
