/*
 * Tracks carried items in one combined list and in one list per kind, keeping these lists, each
 * item's transform parent and the inventory UI in step. Adding an item parents it under this
 * object and passes the UI the new count for that kind; adding a blaster rifle also turns on the
 * player's shoot ability. Removing unparents the item, passes the remaining count and can destroy
 * it. The bulk removers always take items from the front of their list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RL;
using ProD;

public class Inventory : MonoBehaviour
{
	List<RL.UsableItem> items = new List<RL.UsableItem>();
	List<RepairKit> repairKits = new List<RepairKit>();
	List<BlasterRifle> blasterRifles = new List<BlasterRifle>();
	
	#region properties
	public List<RL.UsableItem> Items { get { return items; } }
	public List<RepairKit> RepairKits { get { return repairKits; } }
	public List<BlasterRifle> BlasterRifles { get { return blasterRifles; } }
	#endregion
	
	public void AddItem(RepairKit item)
	{
		if (item == null) return;
		items.Add(item);
		repairKits.Add(item);
		item.transform.parent = transform;
		
		// The count passed is the per-kind total after adding, e.g. 2 when a second repair kit
		// arrives.
		Singleton<GUIManager>.Instance.InventoryUi.AddItem(item, repairKits.Count);
	}
	
	public void AddItem(BlasterRifle item)
	{
		if (item == null) return;
		items.Add(item);
		blasterRifles.Add(item);
		item.transform.parent = transform;
		
		Singleton<GUIManager>.Instance.InventoryUi.AddItem(item, blasterRifles.Count);

        // Add the ability to shoot to the Abilities list
        AbilityShoot abilityShoot = Singleton<Manager>.Instance.player.GetComponentInChildren<AbilityShoot>();
        // With no AbilityShoot under the player, the rifle is still stored, but hasBlasterRifle
        // stays unset and no ability text is added.
        if (abilityShoot != null)
        {
            abilityShoot.hasBlasterRifle = true;
            Singleton<GUIManager>.Instance.AddAbilityToScuBaseAbilitiesText("E. Shoot");
        }
	}
	
	public void RemoveItem(RepairKit item, bool deleteItem=false)
	{
		items.Remove(item);
		repairKits.Remove(item);
		item.transform.parent = null;
		
		Singleton<GUIManager>.Instance.InventoryUi.RemoveItem(item, repairKits.Count);
		
		if (deleteItem)
		{
			GameObject.DestroyImmediate(item.gameObject);
		}
	}
	
	public void RemoveItem(BlasterRifle item, bool deleteItem=false)
	{
		items.Remove(item);
		blasterRifles.Remove(item);
		item.transform.parent = null;
		
		Singleton<GUIManager>.Instance.InventoryUi.RemoveItem(item, blasterRifles.Count);
		
		if (deleteItem)
		{
			GameObject.DestroyImmediate(item.gameObject);
		}
	}
	
	public bool RemoveRepairKits(int numRepairKits)
	{
		// Asking for more than are held removes nothing and returns false; asking for zero removes
		// nothing and returns true.
		if (numRepairKits > repairKits.Count) return false;
		
		for (int i = 0; i < numRepairKits; i++)
		{
			// RemoveItem shortens the list on each pass, so index 0 is always the next kit to
			// remove.
			var repairKit = repairKits[0];
			if (repairKit != null)
			{
				RemoveItem(repairKit, true);
			}
		}
		
		return true;
	}
	
	public bool RemoveBlasterRifles(int numBlasterRifles)
	{
		if (numBlasterRifles > blasterRifles.Count) return false;
		
		for (int i = 0; i < numBlasterRifles; i++)
		{
			var blasterRifle = blasterRifles[0];
			if (blasterRifle != null)
			{
				RemoveItem(blasterRifle, true);
			}
		}
		
		return true;
	}
}
