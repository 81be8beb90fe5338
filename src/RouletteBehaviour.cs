/*
 * Spins a 20-slot prize wheel and reports the prize it stops on. Start fills the slots with prize
 * sprites, and StartRoulette spins the wheel at a constant rate. StopRouletteWithDelay later ends
 * that spin, jumps to a random slot angle and slows the wheel along a curve. It then snaps forward
 * to the next slot angle and passes the prize index to a callback. paddingTab holds the slot
 * angles 0, 18, ..., 342 degrees, and the code treats rouletteSprites[i] as the slot shown at
 * paddingTab[i].
 */
using System;
using System.Collections;
using UnityEngine;

public class RouletteBehaviour : MonoBehaviour
{
    public ChangeSprite[] windowSprites;
    public SpriteRenderer[] rouletteSprites;

    public CurveObject stopRouletteSpeedCurve;
       
    public float speed = 500.0f;
    public float duration = 3.0f;

    public CurveObject finalBumpCurve;

    public Sprite[] rewardSprites;

    public ParticleSystem particuleEnd;
    public SpriteRenderer shaft;


    private Transform _t;

    private Action<int> endDlg;

    private bool stopRoulette = false;

    private float[] paddingTab = new float[20];

    void Awake()
    {
        _t = transform;
        float currentnbRot = 0.0f;
        // The 18-degree step (360/20) must match the step used in the stop-slot search.
        for (int i = 0; i < paddingTab.Length; i++)
        {
            paddingTab[i] = currentnbRot;
            currentnbRot += 360.0f/20.0f;
        }
    }
    
    void Start()
    {
        RefreshSpritesOnRoulette();
        for(int i=0;i<windowSprites.Length;i++)
        {
            windowSprites[i].SetSprite(1);
        }
    }

    public void StartRoulette()
    {
        
        for (int i = 0; i < windowSprites.Length; i++)
        {
            windowSprites[i].SetSprite(0);
        }
        shaft.enabled = false;
        // Stops an earlier spin or stop sequence, so it does not rotate the wheel alongside the
        // new one.
        StopAllCoroutines();
        StartCoroutine(RouletteUpdate());
    }

    private IEnumerator RouletteUpdate()
    {
        stopRoulette=false;
        Vector3 v = _t.localEulerAngles;
        while (!stopRoulette)
        {
            v.z += Time.deltaTime * speed;
            if (v.z > 360)
            {
                v.z -= 360;
            }
            _t.localEulerAngles = v;
            yield return null;
        }
    }

    public void StopRouletteWithDelay(float delay,Action<int> endDlg)
    {
        // The coroutine runs up to its first wait before this returns, and endDlg is set right
        // after, well before the coroutine reads it.
        StartCoroutine(StopRouletteOnSprite(delay));
        this.endDlg = endDlg;
    }

    private IEnumerator StopRouletteOnSprite(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Setting the flag ends RouletteUpdate on its next frame; the yield lets that loop exit
        // before this one writes the angle.
        stopRoulette = true;       
        yield return null;

        Vector3 v = _t.localEulerAngles;
        // The wheel jumps to a random slot angle, so the slot it stops on comes from this pick
        // plus the fixed slow-down.
        v.z = paddingTab[UnityEngine.Random.Range(0, paddingTab.Length)];

        float currentTime=0.0f;
        
        float finalRot=0.0f;

        int reward=0;

        while (currentTime < duration)
        {
            // Rotation rate is the curve value plus 0.05, times speed, so the wheel keeps moving
            // where the curve reaches 0: at speed 500 that is still 25 degrees per second.
            v.z += Time.deltaTime * (stopRouletteSpeedCurve.Evaluate(currentTime / duration) + 0.05f)*speed;
            if (v.z > 360)
            {
                v.z -= 360;
            }
            _t.localEulerAngles = v;      
            
            yield return null;
            currentTime += Time.deltaTime;
        }

        bool done = false;
        // Finds the first slot angle at or up to 18 degrees ahead. Above 342 the target is 360,
        // which is slot 0 again, so reward stays 0. Example: v.z = 100 passes slot 5 (90) and
        // matches slot 6 (108), giving finalRot = 108 and reward = 6.
        if (v.z > paddingTab[paddingTab.Length - 1])
        {
            finalRot = 360.0f;
        }
        else
        {
            for (int i = 0; i < paddingTab.Length; i++)
            {
                if (v.z == paddingTab[i] || ((v.z < paddingTab[i]) && (v.z+( 360.0f /20.0f))>paddingTab[i]))
                {
                    finalRot = paddingTab[i];
                    reward = i;
                    break;
                }
            }
        }

        // Turns the slot index into a prize index by finding the slot's sprite in rewardSprites:
        // slot 6 shows rewardSprites[0], so the callback gets 0. If no sprite matches, the slot
        // index is passed unchanged.
        for (int i = 0; i < rewardSprites.Length; i++)
        {
            if (rewardSprites[i] == rouletteSprites[reward].sprite)
            {
                reward = i;
                break;
            }
        }
        

        // The callback learns the prize before the final creep and bump are shown.
        if (endDlg != null)
        {
            endDlg(reward);
        }


        float lastRot = v.z;
        // Creeps forward at 5% of speed until the angle crosses finalRot, then pins it there. v.z
        // is not wrapped here, so a 360 target is reached by counting on past 342.
        while (!done)
        {
            v.z += Time.deltaTime * 0.05f * speed;
            if (lastRot < finalRot && v.z >= finalRot)
            {
                v.z = finalRot;
                done=true;
            }
            _t.localEulerAngles = v;         
            lastRot = v.z;
            yield return null;
        }

        shaft.enabled = true;
        particuleEnd.Play();

        currentTime = 0.0f;
        while (currentTime < 0.5f)
        {
            // A 0.5 s wobble around the stopped angle: the curve value scaled by its mask.y is
            // added as an offset.
            v.z = finalRot + finalBumpCurve.Evaluate(currentTime / 0.5f)*finalBumpCurve.mask.y;
            _t.localEulerAngles = v;
            yield return null;
            currentTime += Time.deltaTime;
        }
    }

    private void RefreshSpritesOnRoulette()
    {
        foreach (SpriteRenderer s in rouletteSprites)
        {
            s.sprite = null;
        }

        // Needs at least 20 roulette sprites and 8 reward sprites. Even slots show prize 0, slots
        // 3, 9 and 15 prize 1, slots 7 and 17 prize 2, slot 11 prize 3 and slot 1 prize 4.
        rouletteSprites[0].sprite  = rewardSprites[0];
        rouletteSprites[2].sprite  = rewardSprites[0];
        rouletteSprites[4].sprite  = rewardSprites[0];
        rouletteSprites[6].sprite  = rewardSprites[0];
        rouletteSprites[8].sprite  = rewardSprites[0];
        rouletteSprites[10].sprite = rewardSprites[0];
        rouletteSprites[12].sprite = rewardSprites[0];
        rouletteSprites[14].sprite = rewardSprites[0];
        rouletteSprites[16].sprite = rewardSprites[0];
        rouletteSprites[18].sprite = rewardSprites[0];

        rouletteSprites[3].sprite = rewardSprites[1];
        rouletteSprites[15].sprite = rewardSprites[1];
        rouletteSprites[9].sprite = rewardSprites[1];

        rouletteSprites[7].sprite = rewardSprites[2];
        rouletteSprites[17].sprite = rewardSprites[2];

        rouletteSprites[11].sprite = rewardSprites[3];

        rouletteSprites[1].sprite = rewardSprites[4];

        // Slots 5, 19 and 13 show prizes 5, 6 and 7 only when the saved inventory holds power 1, 2
        // or 3 respectively; otherwise they show prize 2.
        rouletteSprites[5].sprite = rewardSprites[((SavesLoader.data.inventoryPowers[1]>0)?5:2)];
        rouletteSprites[19].sprite = rewardSprites[((SavesLoader.data.inventoryPowers[2] > 0) ? 6 : 2)];
        rouletteSprites[13].sprite = rewardSprites[((SavesLoader.data.inventoryPowers[3] > 0) ? 7 : 2)];

        Debug.Log("Roulette Sprites Refresh");
    }

}
