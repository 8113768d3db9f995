using UnityEngine;

namespace RL
{
    public class BlasterRifle : UsableItem
    {
        public int Range; // Number of Meters it can shoot.  Currently not implemented.

        /// <summary>
        /// Prepare!
        /// </summary>
        void Awake()
        {
            // Sets Type in Awake, so it replaces any value assigned in the inspector.
            Type = "BlasterRifle";
        }
    }
    
	public class RepairKit : UsableItem
	{
		public int RepairLevel; // Always 100%, for now, fully repairs the station equipment when used.
		
		/// <summary>
		/// Prepare!
		/// </summary>
		void Awake()
		{
			Type = "RepairKit";
		}
	}

    public class SCU : MonoBehaviour
    {
		
	}
	
	public class UsableItem : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake by each subclass to "RepairKit" or "BlasterRifle".
		/// </summary>
		public string Type; // Is this a RepairKit or a BlasterRifle?
		public string Description; // Will be put into the GamePlay Text window
		public tk2dSprite Sprite; // The sprite that represents this item in the World
		public UILabel uiRepresentation; // The label that represents this Item to the User in the UI
	}
}
