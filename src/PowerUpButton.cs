using UnityEngine;

/// <summary>
/// In-level power slot filled by PowerUpManager: slides out on its extand bar, shows its power's
/// icon (ChangeSprite frame = powerUp value, none = empty slot) and its charges, and plays
/// inUseAnim while its power runs.
/// </summary>
public class PowerUpButton : MonoBehaviour {
	public ExtandBar extand;
	public CustomAnimBehaviour inUseAnim;
	public ChangeSprite icon;
	public TextMesh chargesText;

	private int m_charges;
	private PowerUpManager.powerUp m_currentPower = PowerUpManager.powerUp.none;

	public int charges
	{
		get { return m_charges; }
		set
		{
			m_charges = value;
			// An empty slot shows no count.
			chargesText.text = value > 0 ? string.Empty + value : string.Empty;
		}
	}

	public PowerUpManager.powerUp currentPower
	{
		get { return m_currentPower; }
		set
		{
			m_currentPower = value;
			icon.SetSprite((int)value);
		}
	}
}
