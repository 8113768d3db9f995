using UnityEngine;

namespace RL {
	//
	// class Ability
	//
	// The processing logic for abilities lives in a type
	// system derived from Ability here.
	//
	// The key functions are the OnActivated and OnDeactivated
	// methods.
	//
	// The ability requires a Player component to get it off
	// the ground. Other requirements include a power cost,
	// a name to display on the ability GUI tooltip, and a description
	// also for that tooltip.
	//

	[RequireComponent(typeof(Player))]
	public abstract class Ability : MonoBehaviour {

		public string Name;
		public string Description;
		protected Station station;
		protected Player player;
		public int powerCost;
		protected bool activated;
		private string defaultDescription;

		public abstract void OnActivated();
		public abstract void OnDeactivated();

		/// <summary>
		/// Start this instance.
		/// 
		/// We hook up the Player component and its Station here.
		/// </summary>
		private void Start() {

			// The inspector description is captured once, so FixedUpdate can append the power text
			// without it piling up.
			activated = false;
			defaultDescription = Description;

			player = GetComponent<Player>();
			station = player.Station;
		}

		private void FixedUpdate() {

			if(powerCost > 0) {

				// Green only when power strictly exceeds the cost. Equal power shows red.
				if(station.Power > powerCost) {
					Description = defaultDescription + "\nPower requirement is [00FF00]" + powerCost + " Units of Power[FFFFFF].";
				}
				else {
					Description = defaultDescription + "\nPower requirement is [FF0000]" + powerCost + " Units of Power[FFFFFF].";
				}
			}
			else {

				// A zero or negative cost shows the plain description.
				Description = defaultDescription;
			}
		}
	}
}
