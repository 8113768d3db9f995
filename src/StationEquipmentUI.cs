using System;
using System.Collections.Generic;
using UnityEngine;
using RL;

/// <summary>
/// In RogueDefense, the StationEquipment UI is the UI that is presented when the player decides
/// to interact with a specific piece of equipment.  It has a title, description, condition, power values and a list of options.
/// </summary>
public class StationEquipmentUI : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private UIWidget widget;
    [SerializeField]
    private UITable baseTable;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private UILabel condition;
    [SerializeField]
    private UILabel power;
    [SerializeField]
    private UITable options;
    [SerializeField]
    private UILabel optionPrefab;

    private List<UserAction> userActions; // The list of actions that we support in our list

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get { return title.text; }
        set { title.text = value; }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
        get { return description.text; }
        set { description.text = value; }
    }

    /// <summary>
    /// Gets or sets the condition.
    /// </summary>
    /// <value>The condition.</value>
    public string Condition
    {
        get { return condition.text; }
        set { condition.text = value; }
    }

    /// <summary>
    /// Gets or sets the power.
    /// </summary>
    /// <value>The power.</value>
    public string Power
    {
        get { return power.text; }
        set { power.text = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Starts the dialog.  This shows the UI and populates it with our values.
    /// </summary>
    /// <param name="station">The current Station.</param>
    /// <param name="equipment">The Station Equipment.</param>
    /// <param name="actions">The actions that are available to the player, given their equipment and the characters power level.</param>
    public void StartDialog(Station station, StationEquipment equipment, List<UserAction> actions)
    {
        // Only a null station aborts; a null equipment or actions list is not checked and would
        // throw further down.
        if (station == null) return;

        // Set ourselves active
        widget.gameObject.SetActive(true);

        // Set the title and description text.  This is set straight from the Equipment object
        Title = equipment.Name;
        Description = equipment.Description;

        // Game events such as hull breaches show only a condition line; their power line is cleared.
        if (!equipment.IsGameEvent)
        {
            // Set the Condition Text
            if (equipment.Condition == StationEquipment.ConditionType.Working)
            {
                Condition = "Condition: [00FF00]" + equipment.ConditionAsString + "[FFFFFF]";
            }
            else if (equipment.Condition == StationEquipment.ConditionType.MinorDefects)
            {
                // ConditionAsWeight doubles as the repair kit count, and the plural is chosen only
                // when it exceeds 1, so 1 reads "1 Repair Kit" and 3 reads "3 Repair Kits".
                Condition = "Condition: [FFC43C]" + equipment.ConditionAsString + "[FFFFFF]. This equipment will require " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " Repair Kits" : " Repair Kit") + " to fix.";
            }
            else if (equipment.Condition == StationEquipment.ConditionType.BeyondRepair)
            {
                Condition = "Condition: [FF0000]" + equipment.ConditionAsString + "[FFFFFF]. Sadly this equipment can't be fixed.";
            }
            else
            {
                // Any condition other than Working, MinorDefects and BeyondRepair falls through
                // to this red, repairable wording.
                Condition = "Condition: [FF0000]" + equipment.ConditionAsString + "[FFFFFF]. This equipment will require " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " Repair Kits" : " Repair Kit") + " to fix.";
            }

            // Set the power Text
            if (equipment.RequiresEnoughPowerToTurnOn)
            {
                // A zero requirement on power-consuming equipment shows only its on/off state, not
                // a cost.
                if (equipment.PowerRequirement == 0)
                {
                    Power = "The " + equipment.Name + " is turned " + (equipment.IsPoweredUp ? "[00FF00]ON[FFFFFF]." : "[FF0000]OFF[FFFFFF].");
                }
                else
                {
                    // Strictly greater, so a station holding exactly the requirement still shows
                    // the requirement in red.
                    if (station.Power > equipment.PowerRequirement)
                    {
                        Power = "Power requirement is [00FF00]" + equipment.PowerRequirement + " Units of Power[FFFFFF]";
                    }
                    else
                    {
                        Power = "Power requirement is [FF0000]" + equipment.PowerRequirement + " Units of Power[FFFFFF]";
                    }

                    if (equipment.IsPoweredUp)
                    {
                        Power += ", and it is [00FF00]ON[FFFFFF].";
                    }
                    else
                    {
                        Power += ", and it is [FF0000]OFF[FFFFFF].";
                    }
                }
            }
            else
            {
                // Equipment that does not need power to turn on is treated as a producer, and
                // PowerRequirement is shown as its output.
                if (equipment.IsPoweredUp)
                {
                    Power = "Power production is [00FF00]" + equipment.PowerRequirement + " Units of Power[FFFFFF], and it is [00FF00]ON[FFFFFF].";
                }
                else
                {
                    // When off, production is always reported as 0 regardless of PowerRequirement.
                    Power = "Power production is [FF0000]0 Units of Power[FFFFFF], it is turned [FF0000]OFF[FFFFFF].";
                }                
            }
        }
        else
        {
            // A game event has no power line
            Power = string.Empty;

            // Set the Condition Text
            if (equipment.Condition == StationEquipment.ConditionType.MinorDefects)
            {
                Condition = "Condition: [FFC43C]" + equipment.ConditionAsString + "[FFFFFF]. It should only take " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " Repair Kits" : " Repair Kit") + " to fix this breach.";
            }
            else 
            {
                Condition = "Condition: [FF0000]" + equipment.ConditionAsString + "[FFFFFF]. It should take " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " Repair Kits" : " Repair Kit") + " to fix this breach.";
            }
        }

        // Set the Options Text label
        SetOptions(actions);

        // Reposition so our elements move properly
        baseTable.Reposition();

        // Disable the Scu UI Elements
        Singleton<GUIManager>.Instance.ScuBaseAbilitiesUi.gameObject.SetActive(false);
        // The abilities panel is hidden only if it is showing, while the base abilities panel is
        // hidden unconditionally; EndDialog restores only the base panel.
        if (Singleton<GUIManager>.Instance.ScuAbilitiesUi.gameObject.activeSelf)
        {
            Singleton<GUIManager>.Instance.ScuAbilitiesUi.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the dialog.  This hides the UI.
    /// </summary>
    public void EndDialog()
    {
        // Delete all of the Object.  If we don't do this, then they get left behind after the GameObject.SetActive point
        foreach (var child in options.children)
        {
            // DestroyImmediate removes the labels in the same frame, so a dialog reopened right
            // away starts from an empty table before SetOptions adds new children.
            GameObject.DestroyImmediate(child.gameObject);
        }

        // The children list is cleared by hand because destroying the objects does not remove
        // their entries, and Update relies on this count.
        options.children.Clear();

        // Set ourselves inactive
        widget.gameObject.SetActive(false);

        // Enable the Scu UI Elements
        Singleton<GUIManager>.Instance.ScuBaseAbilitiesUi.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the options text.  This prints out each option on a seperate line, and colors it green.
    /// Next to each option is a number which indicates which number the player must select to execute the action.
    /// </summary>
    /// <param name="newUserActions">The list of options the player has.</param>
    private void SetOptions(List<UserAction> newUserActions)
    {
        // Only valid actions are kept, so the index in userActions matches the number shown to the
        // player minus one.
        userActions = new List<UserAction>();

        var count = 0;
        for (var i = 0; i < newUserActions.Count; i++)
        {
            if (newUserActions[i].IsValid()) // Ask each action if they are valid.  For Setting the Importance, if it is not a valid Important Station, than it isn't valid.
            {
                userActions.Add(newUserActions[i]);
                count++;
                GameObject go = NGUITools.AddChild(options.gameObject, optionPrefab.gameObject);
                UILabel label = go.GetComponent<UILabel>();
                // Numbers start at 1 and count only valid actions, so skipped invalid actions
                // leave no gaps in the numbering.
                label.text = "[00ff00]" + count + ". " + newUserActions[i].Description() + "[ffffff]";
                // The label name is the option number, so the table orders children by it.
                label.name = count.ToString();
            }
        }
        options.Reposition();
    }

    void Start()
    {
        // Hide the StationEquipmentUI
        widget.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keys 1 to 9 pick options 1 to 9 and key 0 picks the tenth; any options past ten cannot be
    /// chosen from the keyboard.
    /// </summary>
    void Update()
    {
        // If we are not visible, than don't check for input
        if (!widget.gameObject.activeInHierarchy) return;

        // If we don't have any user actions, don't check for input
        if (userActions == null || userActions.Count == 0) return;

        // See if the user pressed Key1.  If so, then execute the first Station Equipment entry
        if (Input.GetKeyDown(KeyCode.Alpha1) && options.children.Count > 0)
        {
            // The action runs before EndDialog, so it executes while the dialog is still visible
            // and its labels still exist.
            userActions[0].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) && options.children.Count > 1)
        {
            userActions[1].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) && options.children.Count > 2)
        {
            userActions[2].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4) && options.children.Count > 3)
        {
            userActions[3].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5) && options.children.Count > 4)
        {
            userActions[4].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6) && options.children.Count > 5)
        {
            userActions[5].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7) && options.children.Count > 6)
        {
            userActions[6].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8) && options.children.Count > 7)
        {
            userActions[7].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9) && options.children.Count > 8)
        {
            userActions[8].OnExecute();
            EndDialog();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0) && options.children.Count > 9)
        {
            userActions[9].OnExecute();
            EndDialog();
        }
    }

    #endregion
}
