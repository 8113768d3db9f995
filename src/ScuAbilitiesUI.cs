using System.Collections.Generic;
using UnityEngine;
using RL;

/// <summary>
/// The Station Control Unit's dialog for an ability: its name, its description and its actions,
/// numbered from 1. The abilities open and close it; its own object is the dialog.
/// </summary>
public class ScuAbilitiesUI : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private UITable options;
    [SerializeField]
    private UILabel optionPrefab;

    private static readonly KeyCode[] optionKeys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 };

    private Ability ability;
    private List<AbilityAction> abilityActions; // Null while the dialog is closed

    #endregion

    #region Methods

    /// <summary>
    /// Shows the dialog with every action; an action that is not valid is listed greyed.
    /// </summary>
    public void StartDialog(Station station, Ability ability, List<AbilityAction> actions)
    {
        RemoveOptions();
        this.ability = ability;
        abilityActions = actions;
        gameObject.SetActive(true);

        title.text = ability.Name;
        description.text = ability.Description;

        for (var i = 0; i < actions.Count; i++)
        {
            GameObject go = NGUITools.AddChild(options.gameObject, optionPrefab.gameObject);
            UILabel label = go.GetComponent<UILabel>();
            label.text = (actions[i].IsValid() ? "[00ff00]" : "[808080]") + (i + 1) + ". " + actions[i].Description() + "[ffffff]";
            label.name = (i + 1).ToString();
        }
        options.Reposition();
    }

    /// <summary>
    /// Removes the options and hides the dialog.
    /// </summary>
    public void EndDialog()
    {
        RemoveOptions();
        abilityActions = null;
        gameObject.SetActive(false);
    }

    private void RemoveOptions()
    {
        foreach (var child in options.children)
        {
            GameObject.DestroyImmediate(child.gameObject);
        }
        options.children.Clear();
    }

    void Start()
    {
        // Hidden until an ability opens it
        if (abilityActions == null)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Keys 1 to 9 and 0 run the first ten actions, each once its CanExecute passes.
    /// </summary>
    void Update()
    {
        if (abilityActions == null) return;

        // The ability rewrites its description with the power cost, so it is shown again each frame
        description.text = ability.Description;

        for (var i = 0; i < abilityActions.Count && i < optionKeys.Length; i++)
        {
            if (Input.GetKeyDown(optionKeys[i]))
            {
                if (abilityActions[i].CanExecute())
                    abilityActions[i].OnExecute();
                break;
            }
        }
    }

    #endregion
}
