/*
 * Moves the object through the points in order and destroys it after the last one. Each target is
 * offset at random. Once a circuit point is reached, the object switches to moveSpeedCircuit for
 * the rest of the path.
 */
using UnityEngine;
using System.Collections;

public class TVEndTransitionBehaviour : MonoBehaviour {

	public SpriteRenderer sprite;
	public Animator animator;
	public float moveSpeed = 2F;
	public float moveSpeedCircuit = 18F; 
	[System.Serializable]
	public class pointToReach
	{
		public Transform t;
		public bool circuitPoint;
		public float randomNess = 2F;
	}

	public pointToReach[] points;

	// Use this for initialization

	IEnumerator Start () 
	{
		Transform trans = transform;

		int currentPoint = 0;
		bool inCircuit = false;
		animator.SetBool("Moving",true);
		while(currentPoint < points.Length)
		{
			Vector3 targetPoint = points[currentPoint].t.position;
			if(points[currentPoint].randomNess>0)
			{
				// With randomNess 2 and a point at x 10, the target x falls between 8 and 12; y is
				// offset the same way.
				targetPoint.x = Random.Range(targetPoint.x-points[currentPoint].randomNess,targetPoint.x+points[currentPoint].randomNess);
				targetPoint.y = Random.Range(targetPoint.y-points[currentPoint].randomNess,targetPoint.y+points[currentPoint].randomNess);
			}
			// Arrival is checked on x and y only, within 0.1 on each.
			while(!(trans.position.x>targetPoint.x-0.1F && trans.position.x<targetPoint.x+0.1F  && trans.position.y>targetPoint.y-0.1F && trans.position.y<targetPoint.y+0.1F))
			{
				trans.position = Vector3.MoveTowards(trans.position,targetPoint,(inCircuit?moveSpeedCircuit:moveSpeed)*Time.deltaTime);
				yield return null;
			}
			if(points[currentPoint].circuitPoint)
			{
				inCircuit = true;
				trans.localScale = new Vector3(1,1,1);
				animator.SetBool("Moving",false);
			}
			currentPoint++;
		}

		Destroy(gameObject);
	}
	

}
