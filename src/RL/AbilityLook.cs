using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace RL {

	/// <summary>
	/// R toggles this ability. While it is active, player movement is locked and the movement keys
	/// steer a reticle that names whatever is on the cell.
	/// </summary>
	public class AbilityLook : Ability {

		[SerializeField]
		private TransportReticle transportReticlePrefab;

		private TransportReticle reticle;
		public Address reticleAddress;

		/// <summary>
		/// Act when this ability has been activated.
		/// 
		/// Here we block off the player movement, create the Reticle,
		/// add the Exit button to the ability dialog and make it visible,
		/// and finally hook into the Take Turn event to deal with this ability being activated.
		/// </summary>
		public override void OnActivated() {

			// block out the player first

			activated = true;
			GUIManager.Instance.IsAbilityMenuActive = true;
			// Update moves the reticle only while InputActive is false, so this lock is what
			// enables it.
			player.playerController.InputActive = false;

			Address currentAddress = player.playerController.CurrentAddress;

			// create the reticle near the player

			reticle = Instantiate(transportReticlePrefab) as TransportReticle;
			reticle.transform.parent = player.transform;
			reticle.transform.position = Vector3.zero;
			reticle.transform.localScale = Vector3.one;
			reticle.transform.localPosition = Vector3.zero;
			// Address x and y map to world x and z.
			reticle.transform.position = new Vector3(currentAddress.x, 0, currentAddress.y);

			reticleAddress = currentAddress;

			// add the Exit button on

			List<AbilityAction> abilityActions = new List<AbilityAction>();
			abilityActions.Add(new AbilityActionExit(station, player, this));

			GUIManager.Instance.ScuAbilitiesUi.StartDialog(station, this, abilityActions);

			GUIManager.Instance.lookAtUi.text = string.Empty;
			GUIManager.Instance.lookAtUi.gameObject.SetActive(true);

			// Closes itself on the next turn so the input lock is not carried into the next
			// movement turn.
			TurnManager.Instance.OnTakeTurn += OnTakeTurn;

			MasterAudio.PlaySound("EquipmentBump");
		}

		/// <summary>
		/// Act when this ability has been deactivated.
		/// 
		/// Here we remove the memory of the ability dialog, 
		/// unblock the player's movement controls, and remove the Reticle.
		/// </summary>
		public override void OnDeactivated() {

			// release control back to the player

			activated = false;
			GUIManager.Instance.IsAbilityMenuActive = false;
			// Matches the += in OnActivated, so reactivating does not stack handlers.
			TurnManager.Instance.OnTakeTurn -= OnTakeTurn;
			GUIManager.Instance.ScuAbilitiesUi.EndDialog();
			player.playerController.InputActive = true;

			// remove the reticle

			if(reticle != null) {
				// Destroyed immediately so Update's null check sees it gone in the same frame.
				DestroyImmediate(reticle.gameObject);
				reticle = null;
			}

			GUIManager.Instance.lookAtUi.text = string.Empty;
			GUIManager.Instance.lookAtUi.gameObject.SetActive(false);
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

		/// <summary>
		/// This is where we check for the R key to toggle this ability's execution
		/// as well as intepret the Escape key to act as a cancel and exit for the ability.
		/// 
		/// We also check here for movement related to moving around the reticle, based
		/// upon the WalkNorth, etc. key bindings.
		/// </summary>
		private void Update() {

			// check for the ability key

			if(Input.GetKeyDown(KeyCode.R)) {
				
				if(!activated) {
					OnActivated();
				}
				else {
					OnDeactivated();
				}
			}
			else if(activated == true && Input.GetKeyDown(KeyCode.Escape)) {
				OnDeactivated();
			}

			// handle reticle movement

			// protect us from a deactivation of the map look ability
			// but the reticle object is still there for some reason

			if(player.playerController == null || player.playerController.InputActive == true || reticle == null) {
				// The reticle moves only while this ability holds the input lock.
				return;
			}

			// where to go, and we need to keep
			// track of the address of the target cell
			// so the update procedure can operate
			// in terms of deltas

			bool didWeMove = false;

			if(player.playerController.TestInputNorth(PlayerController.InputKeyState.DOWN)) {
				
				// The local y step always has the opposite sign of the address y step. Keep each
				// pair together in all eight branches.
				reticle.transform.Translate(0, -1, 0);
				reticleAddress = new Address(reticleAddress.x, reticleAddress.y + 1);
				didWeMove = true;
			}
			else if(player.playerController.TestInputSouth(PlayerController.InputKeyState.DOWN)) {

				reticle.transform.Translate(0, 1, 0);
				reticleAddress = new Address(reticleAddress.x, reticleAddress.y - 1);
				didWeMove = true;
			}
			else if(player.playerController.TestInputWest(PlayerController.InputKeyState.DOWN)) {

				reticle.transform.Translate(-1, 0, 0);
				reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y);
				didWeMove = true;
			}
			else if(player.playerController.TestInputEast(PlayerController.InputKeyState.DOWN)) {
				
				reticle.transform.Translate(1, 0, 0);
				reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y);
				didWeMove = true;
			}
			else if(player.playerController.TestInputNorthEast(PlayerController.InputKeyState.DOWN)) {
				
				reticle.transform.Translate(1, -1, 0);
				reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y + 1);
				didWeMove = true;
			}
			else if(player.playerController.TestInputSouthEast(PlayerController.InputKeyState.DOWN)) {
				
				reticle.transform.Translate(1, 1, 0);
				reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y - 1);
				didWeMove = true;
			}
			else if(player.playerController.TestInputNorthWest(PlayerController.InputKeyState.DOWN)) {
				
				reticle.transform.Translate(-1, -1, 0);
				reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y + 1);
				didWeMove = true;
			}
			else if(player.playerController.TestInputSouthWest(PlayerController.InputKeyState.DOWN)) {
				
				reticle.transform.Translate(-1, 1, 0);
				reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y - 1);
				didWeMove = true;
			}

			// The label is recomputed only on a move, so it stays until the next one.
			if(didWeMove == false) {
				return;
			}

			// check to see if we've passed over
			// the player's controller

			if(player.playerController.CurrentAddress == reticleAddress) {

				GUIManager.Instance.lookAtUi.text = "Player";
				return;
			}

			Cell cell = player.playerController.CurrentMap.GetCell(reticleAddress.x, reticleAddress.y);

			// check to see if we're beyond the memory range

			if(cell == null) {

				// A null cell lies outside the map. Unmemorized cells also read Unknown, so unseen
				// parts stay hidden.
				GUIManager.Instance.lookAtUi.text = "Unknown";
				return;
			}
			else if(cell.memorized == false) {

				GUIManager.Instance.lookAtUi.text = "Unknown";
				return;
			}

			// see if we've passed over anything

			GameObject go = Materializer.Instance.GetGameObjectAt(cell);

			if(go != null) {

				// Lookup priority is invader, door, searchable, equipment, then decoration. Each
				// is checked on the root and then on its children.
				Bumpable bumpable = go.GetComponentInChildren<Bumpable>();

				if(bumpable != null) {

					// invader on top

					Invader invader = go.GetComponent<Invader>();

					if(invader != null) {

						// Dead invaders remain on the map and are labelled as corpses.
						if(invader.Alive) {
							GUIManager.Instance.lookAtUi.text = "Invader";
						}
						else {
							GUIManager.Instance.lookAtUi.text = "Invader corpse";
						}

						return;
					}

					invader = go.GetComponentInChildren<Invader>();

					if(invader != null) {

						if(invader.Alive) {
							GUIManager.Instance.lookAtUi.text = "Invader";
						}
						else {
							GUIManager.Instance.lookAtUi.text = "Invader corpse";
						}

						return;
					}

					// a door

					Door door = go.GetComponent<Door>();

					if(door != null) {

						GUIManager.Instance.lookAtUi.text = "Door";
						return;
					}

					door = go.GetComponentInChildren<Door>();

					if(door != null) {

						GUIManager.Instance.lookAtUi.text = "Door";
						return;
					}

					// a searchable

					Searchable searchable = go.GetComponent<Searchable>();

					if(searchable != null) {

						GUIManager.Instance.lookAtUi.text = searchable.Name;
						return;
					}

					searchable = go.GetComponentInChildren<Searchable>();

					if(searchable != null) {

						GUIManager.Instance.lookAtUi.text = searchable.Name;
						return;
					}

					// just something on a bumpable

					StationEquipment stationEquipment = go.GetComponent<StationEquipment>();

					if(stationEquipment != null) {

						GUIManager.Instance.lookAtUi.text = stationEquipment.Name;
						return;
					}

					stationEquipment = go.GetComponentInChildren<StationEquipment>();

					if(stationEquipment != null) {

						GUIManager.Instance.lookAtUi.text = stationEquipment.Name;
						return;
					}

					GUIManager.Instance.lookAtUi.text = bumpable.DecorationName;
					return;
				}
				else {

					// just a usable item

					UsableItem usableItem = go.GetComponentInChildren<UsableItem>();

					if(usableItem != null) {

						// Any usable item other than RepairKit is labelled Blaster Rifle.
						if(usableItem.Type == "RepairKit") {
							GUIManager.Instance.lookAtUi.text = "Repair Kit";
						}
						else {
							GUIManager.Instance.lookAtUi.text = "Blaster Rifle";
						}

						return;
					}

					// not a bumpable, but something else,
					// like the floor

					if(cell.type == "Path") {
						GUIManager.Instance.lookAtUi.text = "Floor";
					}
					else if(cell.type == "Abyss") {
						// Abyss reads like an unseen cell.
						GUIManager.Instance.lookAtUi.text = "Unknown";
					}
					else {
						GUIManager.Instance.lookAtUi.text = cell.type;
					}
				}
			}
			else {

				// floors are a GameObject, so we can use them
				// like Walls, we just have to preempt them

				if(cell.type == "Path") {
					GUIManager.Instance.lookAtUi.text = "Floor";
				}
				else if(cell.type == "Abyss") {
					GUIManager.Instance.lookAtUi.text = "Unknown";
				}
				else {
					GUIManager.Instance.lookAtUi.text = cell.type;
				}
			}
		}

	}
}
