using System.Collections.Generic;
using UnityEngine;

namespace RL {
	/// <summary>
	/// Q opens a dialog with oxygen, pressure and heat sweeps. Unlike Look and Shoot, it neither
	/// locks movement nor creates a reticle.
	/// </summary>
	public class AbilitySweep : Ability {

		public override void OnActivated() {

			activated = true;
			GUIManager.Instance.IsAbilityMenuActive = true;

			List<AbilityAction> abilityActions = new List<AbilityAction>();

			abilityActions.Add(new AbilityActionSweepOxygen(station, player, this));
			abilityActions.Add(new AbilityActionSweepPressure(station, player, this));
			abilityActions.Add(new AbilityActionSweepHeat(station, player, this));

			GUIManager.Instance.ScuAbilitiesUi.StartDialog(station, this, abilityActions);

			// Closes itself on the next turn, like the other abilities.
			TurnManager.Instance.OnTakeTurn += OnTakeTurn;

			MasterAudio.PlaySound("EquipmentBump");
		}
		
		public override void OnDeactivated() {

			activated = false;
			GUIManager.Instance.IsAbilityMenuActive = false;
			TurnManager.Instance.OnTakeTurn -= OnTakeTurn;
			GUIManager.Instance.ScuAbilitiesUi.EndDialog();
		}

		/// <summary>
		/// Raises the take turn event.
		/// 
		/// We have to handle the End Of Turn arm off here, so that we do not
		/// find ourselves with another player movement turn about to occur that
		/// found itself input locked.
		/// </summary>
		private void OnTakeTurn() {
			OnDeactivated();
		}

		private void Update() {

			if(Input.GetKeyDown(KeyCode.Q)) {

				if(!activated) {
					OnActivated();
				}
				else {
					OnDeactivated();
				}
			}

			// This is a separate if, so Escape pressed in the same frame as Q closes the dialog Q
			// just opened.
			if(activated == true && Input.GetKeyDown(KeyCode.Escape)) {
				OnDeactivated();
			}
		}
	}
}
