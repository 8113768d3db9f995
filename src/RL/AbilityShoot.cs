using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace RL {

	/// <summary>
	/// E toggles this ability only when hasBlasterRifle is set. Reticle validity sets powerCost to
	/// powerCostPerShot when a target is valid, and to 0 otherwise.
	/// </summary>
	public class AbilityShoot : Ability {
		
		[SerializeField]
		private TransportReticle transportReticlePrefab;
		[SerializeField]
		private tk2dSpriteAnimator shotSpritePrefab;

		public bool hasBlasterRifle;

		private TransportReticle reticle;
		public Address reticleAddress;

		public int powerCostPerShot = 10;

		/// <summary>
		/// Act when this ability has been activated.
		/// 
		/// Here we block off the player movement, create the Reticle,
		/// add the Shoot and Exit buttons to the ability dialog and make it visible,
		/// hook into the Take Turn event to deal with this ability being activated,
		/// and play a sound.
		/// </summary>
		public override void OnActivated() {

			// block out the player first

			activated = true;
			GUIManager.Instance.IsAbilityMenuActive = true;
			player.playerController.InputActive = false;

			Address currentAddress = player.playerController.CurrentAddress;

			// create the reticle near the player

			reticle = Instantiate(transportReticlePrefab) as TransportReticle;
			reticle.transform.parent = player.transform;
			reticle.transform.position = Vector3.zero;
			reticle.transform.localScale = Vector3.one;
			reticle.transform.localPosition = Vector3.zero;
			reticle.transform.position = new Vector3(currentAddress.x, 0, currentAddress.y);

			reticleAddress = currentAddress;

			// add the Shoot and Exit buttons on

			List<AbilityAction> abilityActions = new List<AbilityAction>();
			abilityActions.Add(new AbilityActionShoot(station, player, reticle, this));
			// Shoot is listed before Exit in the dialog.
			abilityActions.Add(new AbilityActionExit(station, player, this));

			GUIManager.Instance.ScuAbilitiesUi.StartDialog(station, this, abilityActions);

			TurnManager.Instance.OnTakeTurn += OnTakeTurn;

			MasterAudio.PlaySound("EquipmentBump");
		}

		/// <summary>
		/// Act when this ability has been deactivated.
		/// 
		/// Here we remove the memory of the ability dialog,
		/// and unblock the player's movement controls, and remove the Reticle.
		/// </summary>
		public override void OnDeactivated() {

			// release control back to the player

			activated = false;
			GUIManager.Instance.IsAbilityMenuActive = false;
			TurnManager.Instance.OnTakeTurn -= OnTakeTurn;
			GUIManager.Instance.ScuAbilitiesUi.EndDialog();
			player.playerController.InputActive = true;

			// remove the reticle

			if(reticle != null) {
				DestroyImmediate(reticle.gameObject);
				reticle = null;
			}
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
		/// The shot spawns at the player controller's origin and is moved by iTween in Shoot.
		/// </summary>
		public tk2dSpriteAnimator MakeShotInstance() {

			tk2dSpriteAnimator shotInstance = Instantiate(shotSpritePrefab) as tk2dSpriteAnimator;

			if(shotInstance != null) {

				shotInstance.transform.parent = player.playerController.transform;
				shotInstance.transform.localPosition = Vector3.zero;
			}

			return shotInstance;
		}

		/// <summary>
		/// Shoot the specified Invader.
		/// </summary>
		/// <param name="invader">Invader.</param>
		public void Shoot(Invader invader) {

			// The tween time and the coroutine wait share this value, so the hit lands as the shot
			// arrives.
			float delayBeforeHit = 0.5f;
			tk2dSpriteAnimator shotInstance = MakeShotInstance();

			iTween.MoveTo(shotInstance.gameObject, invader.transform.position, delayBeforeHit);

			StartCoroutine(DelayShotHit(invader, delayBeforeHit, shotInstance.gameObject));
		}

		private IEnumerator DelayShotHit(Invader invader, float delayBeforeHit, GameObject shot) {

			yield return new WaitForSeconds(delayBeforeHit);

			Destroy(shot);
		}

		public void Shoot(StationEquipment equipment) {

			float delayBeforeHit = 0.5f;
			tk2dSpriteAnimator shotInstance = MakeShotInstance();

			iTween.MoveTo(shotInstance.gameObject, equipment.transform.position, delayBeforeHit);

			StartCoroutine(DelayShotHit(equipment, delayBeforeHit, shotInstance.gameObject));
		}

		private IEnumerator DelayShotHit(StationEquipment equipment, float delayBeforeHit, GameObject shot) {

			yield return new WaitForSeconds(delayBeforeHit);

			// BroadcastMessage reaches the object and its children. DontRequireReceiver means no
			// error when nothing handles OnHit.
			equipment.gameObject.BroadcastMessage("OnHit", SendMessageOptions.DontRequireReceiver);

			// remove shot

			Destroy(shot);
			MasterAudio.PlaySound("Hit");
		}

		public void Shoot(GameObject go) {

			float delayBeforeHit = 0.5f;
			tk2dSpriteAnimator shotInstance = MakeShotInstance();

			iTween.MoveTo(shotInstance.gameObject, go.transform.position, delayBeforeHit);

			StartCoroutine(DelayShotHit(go, delayBeforeHit, shotInstance.gameObject));
		}

		private IEnumerator DelayShotHit(GameObject go, float delayBeforeHit, GameObject shot) {

			yield return new WaitForSeconds(delayBeforeHit);

			go.BroadcastMessage("OnHit", SendMessageOptions.DontRequireReceiver);

			// remove shot

			Destroy(shot);
			MasterAudio.PlaySound("Hit");
		}

		/// <summary>
		/// This is where we check for the E key to toggle this ability's execution
		/// as well as intepret the Escape key to act as a cancel and exit for the ability.
		/// 
		/// We also check here for movement related to moving around the reticle, based
		/// upon the WalkNorth, etc. key bindings.
		/// </summary>
		private void Update() {

			// check for the ability key

			if(hasBlasterRifle == true && Input.GetKeyDown(KeyCode.E)) {
				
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
				return;
			}

			// where to go, and we need to keep
			// track of the address of the target cell
			// so the update procedure can operate
			// in terms of deltas

			bool didWeMove = false;

			if(player.playerController.TestInputNorth(PlayerController.InputKeyState.DOWN)) {
				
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

			if(didWeMove == false) {
				return;
			}

			Cell targetCell = player.playerController.CurrentMap.GetCell(reticleAddress.x, reticleAddress.y);

			// check to see if we're trying to shoot
			// at the player's controller, or off the map

			if(player.playerController.CurrentAddress == reticleAddress || targetCell == null) {
				
				reticle.setInvalid();
				// powerCost is cleared on every invalid target so a stale cost is not shown in the
				// description.
				powerCost = 0;
			}
			else {

				// if this location has no lighting, then
				// it's out of our field of view, and it's
				// out of range.

				float lighting = player.playerController.fov[reticleAddress.x, reticleAddress.y];

				// Cells lit at 0.2 or less count as out of view.
				if(lighting <= 0.2f) {

					reticle.setInvalid();
					powerCost = 0;
				}
				else {

					// see whether we're really a path

					// Only floor cells can be targeted.
					if(targetCell.type == "Path") {

						// ok, we're floor: now see if we've got a memory
						// of floorness, because otherwise it's invalid

						if(targetCell.memorized == false) {

							reticle.setInvalid();
							powerCost = 0;
						}
						else {

							// lastly, figure out the distance, and
							// if the player can actually pay for this,
							// go ahead and set valid

							Address playerAddress = player.playerController.CurrentAddress;
							float distance = Vector2.Distance(new Vector2(playerAddress.x, playerAddress.y), new Vector2(reticleAddress.x, reticleAddress.y));
							// Distance is rounded. A diagonal neighbour at 1.41 rounds to 1, so
							// every cell except the player's passes the check below.
							int intDistance = System.Convert.ToInt32(Mathf.Abs(distance));

							// Needs strictly more power than one shot costs, matching the colour
							// rule in Ability.
							if(intDistance > 0 && station.Power > powerCostPerShot) {
								reticle.setValid();
								powerCost = powerCostPerShot;
							}
							else {

								reticle.setInvalid();
								powerCost = 0;
							}
						}
					}
					else {

						// any other cell type is out of range

						reticle.setInvalid();
						powerCost = 0;
					}
				}
			}
		}
	}
}
