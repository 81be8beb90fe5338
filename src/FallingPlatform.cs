using UnityEngine;
using System.Collections;

/// <summary>
/// Platform that shakes once touched, then falls and gets out of the way, and comes back when the
/// hero dies.
/// </summary>
public class FallingPlatform : MechMonoBehaviour
{
    public BoxCollider triggerCollider;
    public BoxCollider realCollider;
    public ChangeSprite sprite;

    public float fallingDelay = 0.5f;
    public float acceleration = -0.1f;

    private float velocity;

    private Vector3 startPosition;

    void Start()
    {
        // World position of the collider is saved so death can restore it.
        startPosition = realCollider.transform.position;
        mechController.OnDeathEvent += OnMechDeath;
        sprite.SetSprite(0);
    }

    void OnMechDeath()
    {
        StopAllCoroutines();
        realCollider.transform.position = startPosition;
        sprite.spriteRenderer.enabled = true;
        triggerCollider.enabled = true;
        realCollider.enabled = true;
        sprite.SetSprite(0);
    }

	// Méthode pour quand un joueur entre dans le trigger du fall
    void OnTriggerEnter(Collider collider)
    {
		// Si le joueur entre dans le trigger
        MechController mechController = collider.GetComponent<MechController>();
        if (mechController != null)
        {
			// On le fait tomber, on couper la possibilité d'appuyer dessus
            Fall();
        }
    }

	// La méthode StartFalling
	// La première attente joue les animations avec les sprites pour préciser au joueurs que la plateforme va tomber
	// La première while boucle la boucle de chute de la plateforme est détruit filtre utilisé pour éviter que la plateforme ne soit détruite durant le saut du joueur
	// La deuxième boucle est une durée pendant laquelle la plateforme restepour pouvoir laisser les animations se faire
    public void Fall()
    {
        triggerCollider.enabled = false;
        StartCoroutine(StartFall());
    }
    
    IEnumerator StartFall()
    {
        sprite.SetSprite(1);
        yield return new WaitForSeconds(fallingDelay);
        sprite.SetSprite(2);

        velocity = 0;

        int dontTouch = 0;
        // Falls until 150 units down in local space; velocity is per frame, so speed depends on
        // frame rate.
        while (realCollider.transform.localPosition.y > -150)
        {
            Vector3 pos = realCollider.transform.localPosition;
            if (realCollider.enabled)
            {
                // The collider turns off only after five straight frames where the hero touches
                // nothing, so it never vanishes under the hero.
                if (!mechController.isGrounded() && !mechController.isLeftBlocked() && !mechController.isRightBlocked())
                {
                    dontTouch++;
                }
                else
                {
                    dontTouch = 0;
                }
                if(dontTouch >=5)
                {
                    realCollider.SecureEnable(false);
                }
            }
            velocity += acceleration * Time.deltaTime;
            pos.y += velocity;
            realCollider.transform.localPosition = pos;
            yield return null;
        }

        sprite.spriteRenderer.enabled = false;
    }

}
