/*
 * Builds a belt mesh from size and scrolls the material's texture offset. A static flag claimed in
 * Start means only one instance at a time runs the scroll.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class TrendMillSprite : MechMonoBehaviour {
	public Material mat;
	public MeshFilter filter;
	private Mesh m_currentMesh;
	private float m_size;
	
	private static bool m_trendmillUpdated = false;
	private bool m_runsUpdate = false;
	
	public Mesh currentMesh
	{
		get
		{
			return m_currentMesh;
		}
		set
		{
			filter.mesh = value;
			m_currentMesh = value;
		}
	}
	
	public float size
	{
		get
		{
			return m_size;
		}
		set
		{
			// Only a changed value rebuilds the mesh.
			if(m_size != value)
			{
				m_size = value;
				RefreshMesh();
			}
		}
	}
	
	void Start()
	{
		RefreshMesh();
		if(!m_trendmillUpdated)
		{
			m_trendmillUpdated = true;
			m_runsUpdate = true;
			StartCoroutine(UpdateMaterial());
		}
	}

	// The belt that scrolls the material hands the scroll on to the next level's belts.
	void OnDestroy()
	{
		if(m_runsUpdate)
			m_trendmillUpdated = false;
	}
	
	private void RefreshMesh()
	{
		currentMesh = Bengine.MeshTools.CreateMesh(0,1,0,1,size,1,"TrendMillMesh");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	IEnumerator UpdateMaterial()
	{
		while(m_trendmillUpdated)
		{
			// The x offset equals Time.time, so the texture moves one repeat per second. The loop
			// ends when the owning instance's OnDestroy clears the flag.
			mat.mainTextureOffset = new Vector2(Time.time,0);
			yield return null;
		}
	}
}
