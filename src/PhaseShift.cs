using UnityEngine;

public class PhaseShift : MonoBehaviour
{
    public float phaseDuration = 2;
    public float cooldownDuration = 2;
    public float currentTimePhase;
    public bool phaseActive = false;
    public GameObject debugDisplay;

    public event PhaseEnd OnPhaseEnd;
    public delegate void PhaseEnd();

    // Use this for initialization
    void Start()
    {
        debugDisplay.SetActive(phaseActive);
        
    }
    
    /// <summary>
    /// Active invisible and invulnerable mode
    /// </summary>
    public void ActivePhase()
    {
        // Available only once the timer since last activation passes cooldownDuration; the timer
        // also counts the active phase, so cooldown overlaps it.
        if (currentTimePhase > cooldownDuration)
        {
            currentTimePhase = 0;
            phaseActive = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Timer keeps growing forever while idle; it is reset only on activation.
        currentTimePhase += Time.deltaTime;

        // Check if time phase is over
        if (phaseActive && currentTimePhase > phaseDuration)
        {
            phaseActive = false;
            if (OnPhaseEnd != null) OnPhaseEnd();
        }

        // Display Phase
        debugDisplay.SetActive(phaseActive);
    }

    /// <summary>
    /// Get the remaining time until phaseShift is available.
    /// Never returns a negative value.
    /// </summary>
    /// <returns>remaining time</returns>
    public float getRemainingTime()
    {
        // Counts from the last activation, e.g. 0.5 s after activating with cooldown 2 this gives
        // 1.5.
        float timeRemaining = cooldownDuration - currentTimePhase;
        return ( timeRemaining <  0 ? 0 : timeRemaining);
    }
}
