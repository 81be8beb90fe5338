/*
 * Builds a textured two-part mesh on a child object over a magnet platform's box collider, sized
 * from the collider. The sign of the sibling MagnetPlatScript's power chooses the texture layout.
 * OnEnable creates the child and OnDisable destroys it, so each enable builds a fresh one.
 */
using UnityEngine;
using Bengine;
using static Bengine.MeshTools;

public class MagnetEffect : MonoBehaviour
{
	private GameObject MeshGO;
	
	void OnEnable()
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		// Without a BoxCollider there is nothing to size the mesh from, so the component turns
		// itself off.
		if(bc == null)
		{
			Debug.LogWarning("MagnetEffect: No BoxCollider found. Disabling.");
			enabled = false;
			return;
		}
		GameObject go = new GameObject("Magnet Effect Mesh");
		go.AddComponent<MeshFilter>().mesh = CreateMeshForMagnetEffect();
		go.transform.parent = transform;
		// The 0.35 raise pairs with the 0.35 subtracted from the collider height when the mesh is
		// sized.
		go.transform.localPosition = new Vector3(bc.center.x,bc.center.y + 0.35f,3f);
		
		if(GetComponent<MagnetPlatScript>().power < 0)
		{
			go.transform.localEulerAngles = Vector3.zero;
			go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("MagnetEffectIn",typeof(Material)) as Material;
		}
		else
		{
			go.transform.localEulerAngles = Vector3.zero;
			go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("MagnetEffectIn",typeof(Material)) as Material;
		}
		MeshGO = go;
	}
	
	private Mesh CreateMeshForMagnetEffect()
	{
		MeshPart[] parts = new MeshPart[2];
		BoxCollider bc = GetComponent<BoxCollider>();
		float width = bc.size.x / 2f;
		// Example: a 4 by 5 collider gives half-width 2 and half-height 2.325. Part 0 spans y
		// -2.325 to 1.325, and part 1 is a one-unit top strip from 1.325 to 2.325. Texture extents
		// are the size over 5: (0.8, 0.8) for the body, using height minus 1, and (0.8, 0.2) for
		// the strip.
		float height = (bc.size.y - 0.35f)/ 2f;
		float texOffset = 0.6f;
		Vector2 texPos = bc.size;
		Vector2 texPos2 = bc.size;
		
		texPos.y -= 1;
		texPos2.y = 1;
		texPos /= 5;
		texPos2 /= 5;
		parts[0] = new MeshPart();
		parts[1] = new MeshPart();
		// Both branches give Generate the same corners but order the texture coordinates by power
		// sign.
		if(GetComponent<MagnetPlatScript>().power < 0)
		{
			parts[0].Generate(-width,width,-height,height - 1, new Vector2(texPos.x,texPos.y), new Vector2(0,texPos2.y) , new Vector2(texOffset, texOffset), new Vector2(texOffset,texOffset), false);
			parts[1].Generate(-width,width,height - 1,height, new Vector2(texPos2.x, texPos2.y) ,new Vector2(0 ,0) , new Vector2(texOffset, texOffset), new Vector2(texOffset,1), false);
		}
		else
		{
			parts[0].Generate(-width,width,-height,height - 1, new Vector2(0,0), new Vector2(texPos.x,Mathf.Abs(texPos.y - texPos2.y)), new Vector2(texOffset, texOffset), new Vector2(texOffset,texOffset), false);
			parts[1].Generate(-width,width,height - 1,height, new Vector2(0,texPos.y - texPos2.y) ,new Vector2(texPos2.x ,texPos.y) , new Vector2(texOffset, texOffset), new Vector2(texOffset,1), false);
		}
		return MeshPart.CreateMeshFromParts(parts);
	}
	
	void OnDisable()
	{
		Destroy(MeshGO);
	}
}
