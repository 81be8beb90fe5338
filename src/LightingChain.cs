/*
 * Plays a looping chain sound and keeps its source at the point of the link collider's bounding
 * rectangle that is nearest the mech. Start computes the rectangle once, so the link must be in
 * place by then. After that, FixedUpdate runs at most every 0.4 s, clamps the mech's x and y into
 * the rectangle and moves the audio source to that point.
 */
using UnityEngine;

public class LightingChain : MechMonoBehaviour
{
    public GameObject source;
    public GameObject reception;
    public GameObject link;
    public GameObject linkSpritePrefab = null;
    public GameObject sourceSpritePrefab = null;

	private MechSoundsManager.Sound _fluxSound = null;

	private MechSoundsManager.Sound fluxSound
	{
		get
		{
			if(_fluxSound == null)
				_fluxSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.light_chain, transform, true);
			return _fluxSound;
		}
	}

    /// <summary>
    /// World-space x and y bounds of the link collider, filled in by GenerateCenterPointsForSound.
    /// </summary>
    [SerializeField]
    private Rect rectBoxCollider;

    /// <summary>
    /// Starts at -1 so that the first FixedUpdate already places the sound.
    /// </summary>
    private float lastUpdateSoundPos = -1;

    protected virtual void Start()
    {        
        GenerateCenterPointsForSound();

        fluxSound.Play(false);
    }


    void FixedUpdate()
    {
		if (lastUpdateSoundPos + 0.4f < Time.time)
		{
			Vector3 finalPos = Vector3.zero;

			Vector3 heroPos = mechController.transform.position;

			// Example: with a rectangle from x = 2 to 8 and the mech at x = 10, the sound goes to
			// x = 8; z is left at 0.
			if (heroPos.x < rectBoxCollider.xMin)
			{
				finalPos.x = (rectBoxCollider.xMin);
			}
			else if (heroPos.x > rectBoxCollider.xMax)
			{
				finalPos.x = (rectBoxCollider.xMax);
			}
			else
				finalPos.x = (heroPos.x);

			if (heroPos.y < rectBoxCollider.yMin)
			{
				finalPos.y = (rectBoxCollider.yMin);
			}
			else if (heroPos.y > rectBoxCollider.yMax)
			{
				finalPos.y = (rectBoxCollider.yMax);
			}
			else
				finalPos.y = (heroPos.y);

			fluxSound.audioSource.transform.position = finalPos;

			lastUpdateSoundPos = Time.time;
		}
    }

    public void GenerateCenterPointsForSound()
    {
        BoxCollider boxColl = link.GetComponent<BoxCollider>();
        // The collider is rotated by the link's z angle, so the rectangle is the axis-aligned box
        // of its rotated corners.
        Vector3 finalcenter = link.transform.position + Bengine.MathUtilities.RotateAround2D(boxColl.center, Vector3.zero, link.transform.localEulerAngles.z);
        Vector3 finalSize = Bengine.MathUtilities.RotateAround2D(boxColl.size, Vector3.zero, link.transform.localEulerAngles.z);

        rectBoxCollider = new Rect();

        // The box spans the longer of the two rotated diagonals on each axis, taken positive as
        // Rect needs.
        Vector3 otherDiagonal = Bengine.MathUtilities.RotateAround2D(new Vector3(boxColl.size.x, -boxColl.size.y, 0), Vector3.zero, link.transform.localEulerAngles.z);
        finalSize.x = Mathf.Max(Mathf.Abs(finalSize.x), Mathf.Abs(otherDiagonal.x));
        finalSize.y = Mathf.Max(Mathf.Abs(finalSize.y), Mathf.Abs(otherDiagonal.y));

        // Width and height are set after the minimums, because setting xMin or yMin on a Rect
        // changes its size to keep the far edge fixed.
        rectBoxCollider.xMin = finalcenter.x - finalSize.x / 2;
        rectBoxCollider.yMin = finalcenter.y - finalSize.y / 2;
        rectBoxCollider.width = finalSize.x;
        rectBoxCollider.height = finalSize.y;
    }
}
