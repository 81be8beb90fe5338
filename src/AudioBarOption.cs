/*
 * Shows a level as a row of bars: the first nbActiveBar bars are enabled and the rest are hidden.
 */
using UnityEngine;

public class AudioBarOption : MonoBehaviour {

    public SpriteRenderer[] bars;
    private int _nbActiveBar=3;
    public int nbActiveBar
    {
        set
        {
            // Values above the bar count or below 0 keep the old level, but the bars are redrawn
            // either way.
            if (value != _nbActiveBar && value <= bars.Length && value>=0)
            {
                _nbActiveBar = value;
            }
            RefreshBars();
        }
        get
        {
            return _nbActiveBar;
        }
    }
    
    public void RefreshBars()
    {
        for (int i = 0; i < bars.Length; i++)
        {
            if (i < _nbActiveBar)
            {
                bars[i].enabled = true;
            }
            else
            {
                bars[i].enabled = false;
            }
        }
    }
}
