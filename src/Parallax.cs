/*
 * Backdrop quad built at runtime to the given size and fixed 30 units ahead of the mech camera.
 * Each frame it passes the camera's movement from its starting position to the material as
 * _offSet, so a camera that moves from x = 0 to x = 5 gives an offset x of -5.
 */
using UnityEngine;

public class Parallax : MechMonoBehaviour
{
	public Material parallaxMat = null;
    public Camera parallaxCam;
    private Vector3 camOrigin;
	[System.Serializable]
	public class parallaxPlan
	{
		public Texture2D texture = null;
		public float speed = 0f;
	}
	private Vector2 offSet = Vector2.zero;
    public Vector2 size = new Vector2(48, 27);

    void Start()
    {
        Mesh mesh = Bengine.MeshTools.CreateMesh(-(size.x/2), size.x / 2, -(size.y / 2), size.y / 2, 1, 1, name);
        GetComponent<MeshFilter>().mesh = mesh;

        parallaxMat = new Material(parallaxMat); //Créé un instance unique du material
		GetComponent<MeshRenderer>().sharedMaterial = parallaxMat;
        parallaxCam = mechController.mechCamera;
        transform.parent = parallaxCam.transform;
        transform.localPosition = new Vector3(0, 0, 30);
        // Recorded after the quad is attached, as the reference point for every later offset.
        camOrigin = parallaxCam.transform.position;
    }

    void OnDestroy()
    {
        // The mesh and the material copy were created at runtime, so they are destroyed here or
        // they leak.
        DestroyImmediate(GetComponent<MeshFilter>().mesh);
        DestroyImmediate(parallaxMat);
    }

	void Update()
	{
		offSet.x = camOrigin.x - parallaxCam.transform.position.x;
		offSet.y = camOrigin.y - parallaxCam.transform.position.y;
		parallaxMat.SetVector("_offSet", offSet);
	}
}
