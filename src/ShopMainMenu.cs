/*
 * Defines enable, disable, outfit and back handlers whose bodies are all empty.
 */
using UnityEngine;

public class ShopMainMenu : MonoBehaviour
{
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}
	
	private void OnOutfit()
	{
	}
	
	private void OnBack()
	{
	}
}
