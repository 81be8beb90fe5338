/*
 * Makes the current world's level buttons selectable by the EventSystem and maps gamepad input
 * onto the SelectLevelMenu on the same object. L1 and R1 step between worlds, A loads the selected
 * level and Back leaves. Each world change raises OnWorldChange, which refreshes the buttons and
 * strips the Selectable and SelectionLvlMng added for the old world. Those components are then
 * added to the new world's buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Component that takes control of player's interactions with the selection of levels menu. It is intended to be used
/// instead of the normal control system ('SelectionLevelButton' component, for example), not with both at the same time.
/// </summary>
public class SelectionLevelGamepadControl : MonoBehaviour
{
    private SelectLevelMenu slm;
    /// <summary>
    /// Holds the button objects that received the added components; UnloadLevels removes those
    /// components from every entry.
    /// </summary>
    public List<GameObject> levels;

    private GameObject CurrentSelected
    {
        get { return EventSystem.current.currentSelectedGameObject; }
    }

    private void Awake()
    {
        slm = GetComponent<SelectLevelMenu>();
        levels = new List<GameObject>();
        // Removed in OnDestroy, so the static event keeps no destroyed component.
        SelectLevelMenu.OnWorldChange += UpdateCurrentWorld;
    }

    private void OnDestroy()
    {
        SelectLevelMenu.OnWorldChange -= UpdateCurrentWorld;
    }

    private void Start()
    {
        LoadLevels();
    }

    private void Update()
    {
        if (GamepadManager.Instance.GetButtonDown(GamepadManager.Control.L1))
            slm.DecreaseWorld();

        if (GamepadManager.Instance.GetButtonDown(GamepadManager.Control.R1))
            slm.IncreaseWorld();

        if (GamepadManager.Instance.GetButtonDown(GamepadManager.Control.A))
            if (IsSelectedLevel())
            {
                // A loads only when the selected object carries both the added SelectionLvlMng and
                // a SelectionLevelButton. The world comes from currentWorldView, not from
                // slmng.world.
                SelectionLvlMng slmng = CurrentSelected.GetComponent<SelectionLvlMng>();
                SelectionLevelButton slb = CurrentSelected.GetComponent<SelectionLevelButton>();
                if (slmng != null && slb != null)
                {
                    slm.LoadLevel(slm.currentWorldView, slmng.level);
                }
            }

        if (GamepadManager.Instance.Back())
            slm.OnBack();


    }

    private void LoadLevels()
    {
        for (int i = 0; i < slm.levelButtons[slm.currentWorldView].Length; i++)
        {
            GameObject slbgo = slm.levelButtons[slm.currentWorldView][i].gameObject;
            levels.Add(slbgo);
            // Transition None keeps the Selectable from changing the button's look.
            Selectable s = slbgo.AddComponent<Selectable>();
            s.transition = Selectable.Transition.None;
            SelectionLvlMng slmng = slbgo.AddComponent<SelectionLvlMng>();
            slmng.world = slm.currentWorldView;
            slmng.level = i;

            // The first button gets the selection when nothing is set yet. The check below then
            // moves the selection to the last unlocked level, when that level is in this world and
            // something is selected.
            if (EventSystem.current.firstSelectedGameObject == null)
            {
                EventSystem.current.firstSelectedGameObject = slbgo;
                EventSystem.current.SetSelectedGameObject(slbgo);
                slmng.Selected = true;
            }

            if (slm.currentWorldView == slm.lastUnlockedWorld && slm.lastUnlockedLevel == i && EventSystem.current.currentSelectedGameObject != null)
            {
                EventSystem.current.firstSelectedGameObject = slbgo;
                EventSystem.current.SetSelectedGameObject(slbgo);
                slmng.Selected = true;
            }
        }
    }

    private bool IsSelectedLevel()
    {
        return (CurrentSelected != null) && (CurrentSelected.GetComponent<SelectionLvlMng>() != null);
    }

    private void UnloadLevels()
    {
        // The next world's LoadLevels then selects one of its own buttons.
        EventSystem.current.firstSelectedGameObject = null;
        foreach (GameObject slbgo in levels)
        {
            Destroy(slbgo.GetComponent<Selectable>());
            Destroy(slbgo.GetComponent<SelectionLvlMng>());
        }
    }

    private void UpdateCurrentWorld()
    {
        // slm is set in Awake; this check skips the work if no SelectLevelMenu was found.
        if (slm != null)
        {
            slm.RefreshButtons();
            UnloadLevels();
            LoadLevels();
        }
    }
}
