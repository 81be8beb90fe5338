/*
 * A credits screen that adds nothing to the MenuNav navigation it inherits.
 */
using UnityEngine;

public class CreditsMenuManager:MenuNav
{
}
