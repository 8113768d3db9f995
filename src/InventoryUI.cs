using UnityEngine;
using RL;

/// <summary>
/// Shows how many of each kind of item the player carries.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private UILabel repairKits;
    [SerializeField]
    private UILabel blasterRifles;

    #endregion

    #region Methods

    /// <summary>
    /// The count is how many of the item's kind the player carries now.
    /// </summary>
    public void AddItem(UsableItem item, int count)
    {
        ShowCount(item, count);
    }

    public void RemoveItem(UsableItem item, int count)
    {
        ShowCount(item, count);
    }

    private void ShowCount(UsableItem item, int count)
    {
        if (item.Type == "RepairKit")
        {
            repairKits.text = "Repair Kits: " + count;
        }
        else if (item.Type == "BlasterRifle")
        {
            blasterRifles.text = "Blaster Rifles: " + count;
        }
    }

    #endregion
}
