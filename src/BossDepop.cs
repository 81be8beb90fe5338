/*
 * Builds and runs the boss exit portal. ConstructPortail calls GripToTerrain to snap the two
 * sources to the nearest Terrain across the narrower gap and to resize the box collider. It then
 * rebuilds the row of flux tiles along the collider's longer side. At runtime, the level's mech
 * entering the trigger activates both sources and shows the tiles, and a spawned boss entering is
 * handed DepopBoss. Mech death hides the tiles and the disappear sprite, so the activation can run
 * again.
 */
using UnityEngine;

public class BossDepop : MechMonoBehaviour
{
	public GameObject fluxDepopPrefab = null;
	public Animator source1 = null;
	public Animator source2 = null;
	public GameObject portal = null;
	public GameObject disapearSprite = null;
	public GameObject portals = null;
	
	private bool isHorizontal = false;

	private MechSoundsManager.Sound _activationSound = null;
	private MechSoundsManager.Sound activationSound
	{
		get
		{
			if(_activationSound == null)
			{
				_activationSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.portal_boss_active, false);
			}
			return _activationSound;
		}
	}

	private int currentWorld = 0;

	// Use this for initialization
	void Start ()
	{
		mechController.OnDeathEvent += OnMechDeath;
		BoxCollider boxDepop = GetComponent<BoxCollider>();
		isHorizontal = boxDepop.size.x > boxDepop.size.y ? true : false;

		// Example: loadedLevel 45 gives level 44, the loop subtracts 20 twice to reach 4, and
		// currentWorld ends at 2; loadedLevel values up to 20 give world 0.
		int level = Application.loadedLevel - 1;
		while (level > 19)
		{
			level -= 20;
			currentWorld += 1;
		}
	}

	void OnMechDeath ()
	{
		disapearSprite.gameObject.SetActive(false);
		portals.SetActive(false);
	}

	public void ConstructPortail ()
	{
		BoxCollider depopCollider = GetComponent<BoxCollider>();
		if (depopCollider == null)
		{
			Debug.Log("BossDepop: Missing box collider");
			return;
		}

		// This must run first, because it resizes the collider and moves both sources that the
		// following lines read.
		GripToTerrain(this);
		Vector3 angle = source2.transform.position - source1.transform.position;
		// The tile count comes from the collider's longer side less one. Example: a side of 6.5
		// gives 5.5, and the loop below places tiles at i = 0, 0.99 and so on up to 4.95, which
		// makes six tiles.
		float nbWidthFlux = depopCollider.size.x > depopCollider.size.y ? depopCollider.size.x : depopCollider.size.y;
		nbWidthFlux -= 1f;
		// Earlier tiles are removed immediately, so rebuilding does not stack a second row.
		while (portals.transform.childCount > 0)
		{
			DestroyImmediate(portals.transform.GetChild(0).gameObject);
		}
		for (float i = 0; i < 0 + nbWidthFlux - 0.4f; i += 0.99f)
		{
			GameObject flux = Instantiate<GameObject>(fluxDepopPrefab);
			flux.transform.parent = portals.transform;
			flux.transform.localRotation = fluxDepopPrefab.transform.rotation;
			flux.transform.localPosition = new Vector3(0.5f + (i - nbWidthFlux / 2), 0, 0);
			// Continuing the example, the last tile sits at x = 2.7, which is past 2.75 - 0.25, so
			// it is narrowed to 0.75 and pulled back to 2.58.
			if (flux.transform.localPosition.x > nbWidthFlux / 2 - 0.25f)
			{
				flux.transform.localScale = new Vector3(0.75f, 1, 1);
				flux.transform.localPosition = new Vector3(flux.transform.localPosition.x - 0.12f, flux.transform.localPosition.y, flux.transform.localPosition.z);
			}
		}
		portals.transform.localPosition = Vector3.zero;
		// The span direction is flipped to point upward before it is measured from the x axis: a
		// vertical span gives 90 degrees, while a level left-to-right span has a y of 0, is
		// negated and gives 180.
		portals.transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(new Vector3(1, 0, 0), angle.y > 0 ? angle : -angle));
	}

	void GripToTerrain (BossDepop depop)
	{
		Vector3 resultRight = Vector3.zero;
		Vector3 resultLeft = Vector3.zero;
		Vector3 resultUp = Vector3.zero;
		Vector3 resultDown = Vector3.zero;
		Vector3 a1Rot = Vector3.zero;
		Vector3 a2Rot = Vector3.zero;
		BoxCollider depopCollider = depop.GetComponent<BoxCollider>();
		Vector3 pos = depop.transform.position;
		int layerMask = 1 << LayerMask.NameToLayer("Terrain");
		depop.transform.position = Bengine.MathUtilities.GetHalfRoundedPosition(depop.transform.position);

		float widthDist = 0;
		float heightDist = 0;

		RaycastHit info;
		// Rays start from the position taken before rounding and reach 50 units; a side that hits
		// nothing stays at Vector3.zero.
		if (Physics.Raycast(new Ray(pos, new Vector3(-1, 0, 0)), out info, 50f, layerMask))
		{
			resultLeft = info.point;
		}	
		
		if (Physics.Raycast(new Ray(pos, new Vector3(1, 0, 0)), out info, 50f, layerMask))
		{
			resultRight = info.point;
		}

		widthDist = (resultLeft - resultRight).magnitude;

		if (Physics.Raycast(new Ray(pos, new Vector3(0, 1, 0)), out info, 50f, layerMask))
		{
			resultUp = info.point;
		}
		
		if (Physics.Raycast(new Ray(pos, new Vector3(0, -1, 0)), out info, 50f, layerMask))
		{
			resultDown = info.point;
		}

		heightDist = (resultUp - resultDown).magnitude;

		// The portal spans the narrower gap: a corridor that is narrower than it is tall gets a
		// horizontal span between its left and right walls.
		if (widthDist < heightDist)
		{		
			a1Rot = new Vector3 (0, 0, 90);
			a2Rot = new Vector3 (0, 0, -90);
			depop.portal.transform.localEulerAngles = new Vector3 (0, 0, 90);
			depopCollider.size = new Vector3 (widthDist, 1, 1);
			depop.transform.position = resultLeft + (resultRight - resultLeft) / 2;
			depop.source1.transform.position = resultLeft;
			depop.source2.transform.position = resultRight;
		}
		else
		{
			a1Rot = new Vector3 (0, 0, 0);
			a2Rot = new Vector3 (0, 0, 180);
			depopCollider.size = new Vector3 (1, heightDist, 1);
			depop.transform.position = resultUp + (resultDown - resultUp) / 2;
			depop.source1.transform.position = resultUp;
			depop.source2.transform.position = resultDown;
		}

		depop.source1.transform.localEulerAngles = a1Rot;
		depop.source2.transform.localEulerAngles = a2Rot;		

	}

	public void DisapearAnimation (Vector3 sprite_position)
	{
		disapearSprite.transform.position = sprite_position;
		disapearSprite.gameObject.SetActive(true);
		disapearSprite.GetComponent<ParticleSystem>().Play();
	}
	
	void OnTriggerEnter (Collider collider)
	{
		BossBehaviour boss = collider.transform.gameObject.GetComponent<BossBehaviour>();
		if (boss != null && boss.isSpawn == true)
			boss.DepopBoss(this, isHorizontal);
		
		MechController mech = collider.transform.gameObject.GetComponent<MechController>();
		// The activation runs only while the flux tiles are off, so re-entering does not replay it.
		if (mech == mechController && !portals.activeSelf)
		{
			source1.SetTrigger("Activation");
			source2.SetTrigger("Activation");		
			portals.SetActive(true);
			activationSound.Play(true);
		}	
	} 
}
