/*
 * Tracks the player's breathing and armor. On each take-turn event from TurnManager it draws
 * oxygen from a spacesuit tank if it can, otherwise from the map cell under the player's
 * controller. It counts consecutive airless turns and sets the player dead once that count passes
 * turnsToLiveWithoutAir. SetArmorType swaps in an armor prefab from Resources, and LoadArmorHelper
 * wires that prefab's sprite animator into the PlayerController. Start calls SetArmorType, so
 * playerController must already be assigned by then.
 */
using UnityEngine;
using ProD;
using RL;

public class Player : MonoBehaviour {

	[SerializeField]
	private Armor.ArmorType armorType;
	[SerializeField]
	private int turnsToLiveWithoutAir = 7;
	[SerializeField]
	private int oxygenConsumptionPerTurn = 2;
	/// <summary>
	/// Reset to 0 whenever the player breathes from a cell; turns covered by the spacesuit tank
	/// leave it unchanged.
	/// </summary>
	private int turnsWithoutAir = 0;
	private bool alive = true;
	private Armor armor;
	private Station station;

	public Inventory Inventory;
	public PlayerController playerController;

	public Armor.ArmorType ArmorType { get { return armorType; } }
	public bool Alive { get { return alive; } set { alive = value; } }
	public Armor Armor { get { return armor; } set { armor = value; } }
	public Station Station { get { return station; } }

	private void Awake() {
		station = GameObject.FindObjectOfType<Station>();
	}

	private void Start() {

		GUIManager.Instance.OnEarlyStartGame += OnEarlyStartGame;
		TurnManager.Instance.OnTakeTurn += OnTakeTurn;

		alive = true;
		turnsWithoutAir = 0;
		SetArmorType(Armor.ArmorType.Cloth);
	}

	private void OnEarlyStartGame() {

		LogUI.Instance.log("I squint, what a terrible light... where am I? Who am I?");
	}

	public void SetArmorType(Armor.ArmorType armorType) {

		// Searches the whole scene for an Armor and destroys it at once, so only the new armor
		// remains afterwards.
		Armor existingArmor = GameObject.FindObjectOfType<Armor>();

		if(existingArmor != null) {
			DestroyImmediate(existingArmor.gameObject);
		}

		this.armorType = armorType;

		switch(armorType) {
			case Armor.ArmorType.Cloth:
				LoadArmorHelper("Cloth", playerController.gameObject);
				break;
			case Armor.ArmorType.Combatsuit:
				LoadArmorHelper("CombatSuit", playerController.gameObject);
				break;
			case Armor.ArmorType.Spacesuit:
				LoadArmorHelper("SpaceSuit", playerController.gameObject);
				break;
			default:
				break;
		}
	}

	public void LoadArmorHelper(string type, GameObject playerGO) {

		// Builds the path as the theme, then "/Player/", then the armor name; if the result is not
		// a GameObject, the cast gives null and the current armor is kept.
		GameObject armorObject = Instantiate(Resources.Load(Manager.Instance.theme + "/Player/" + type)) as GameObject;
		if(armorObject != null) {

			// make sure the player's controller has
			// the proper animator component attached

			tk2dSpriteAnimator spriteAnimator = armorObject.GetComponent<tk2dSpriteAnimator>();
			if(spriteAnimator != null) {

				playerController.spriteAnimator = spriteAnimator;
				spriteAnimator.transform.parent = playerGO.transform;
				spriteAnimator.transform.localPosition = Vector3.zero;
			}

			// make sure we destroy the existing armor set while
			// we're at it, and reset the link to the
			// currently instantiated armor component

			if(Armor != null) {
				Destroy(Armor.gameObject);
			}

			Armor = armorObject.GetComponent<Armor>();
			Armor.player = this;
		}
	}

	private void OnTakeTurn() {

		if(TurnManager.Instance.turn == 2) {
			LogUI.Instance.log("[3CAEFF]I feel light headed...[FFFFFF] is there a shortage of oxygen in this place? I should check my [00FF00]Station Control Unit's Oxygen Sweep[FFFFFF].");
		}

		// spacesuit tanks
		if(ArmorType == Armor.ArmorType.Spacesuit && Armor.Oxygen >= oxygenConsumptionPerTurn) {
			Armor.Oxygen -= oxygenConsumptionPerTurn;
			return;
		}

		// oxygen generators
		if(playerController != null) {

			Address currentAddress = playerController.CurrentAddress;
			Cell currentCell = playerController.CurrentMap.cellsOnMap[currentAddress.x, currentAddress.y];

			if(currentCell.oxygen > 0) {

				// The full amount is taken even when less remains; for example, a cell at 1 drops
				// to -1 and counts as airless next turn.
				currentCell.oxygen -= oxygenConsumptionPerTurn;

				if(turnsWithoutAir > 5) {
					LogUI.Instance.log("[00FF00]I desperately gasp for air, filling my lungs completely. What a relief, I thought I was dying there for a sec![FFFFFF]");
				}
				else if(turnsWithoutAir > 3) {
					LogUI.Instance.log("[00FF00]I feel a rush of relief as I'm able to breathe again![FFFFFF]");
				}
				else if(turnsWithoutAir > 1) {
					LogUI.Instance.log("[00FF00]Ah, I'm able to breathe again![FFFFFF]");
				}

				turnsWithoutAir = 0;
			}
			else {

				turnsWithoutAir++;

				if(turnsWithoutAir < 2) {
					LogUI.Instance.log("[FFC43C]I suddenly realize I'm out of breath.[FFFFFF]");
				}
				else if(turnsWithoutAir < 3) {
					LogUI.Instance.log("[FFC43C]I can't breathe![FFFFFF]");
				}
				else if(turnsWithoutAir < 4) {
					LogUI.Instance.log("[FF8D3C]I heave for air, but to no avail![FFFFFF]");
				}
				else if(turnsWithoutAir < 5) {
					// Integer Range(0, 100) yields 0 to 99, so the first line shows for 51 to 99,
					// which is 49 of 100 values.
					if(Random.Range(0, 100) > 50) {
						LogUI.Instance.log("[FF8D3C]I feel a panic rising in me, I need to breathe![FFFFFF]");
					}
					else {
						LogUI.Instance.log("[FF8D3C]Air, I need to find air![FFFFFF]");
					}
				}
				else if(turnsWithoutAir < 6) {
					LogUI.Instance.log("[FF8D3C]I desperately heave for air again, but my lungs remain empty![FFFFFF]");
				}
				else if(turnsWithoutAir < 7) {
					LogUI.Instance.log("[FF0000]I clutch my throat, realizing I'm about to die![FFFFFF]");
				}
				else if(turnsWithoutAir < 8) {
					LogUI.Instance.log("[FF0000]I... can't... breathe![FFFFFF]");
				}

				// now see if the lack of oxygen has killed us
				if(turnsWithoutAir > turnsToLiveWithoutAir) {
					alive = false;
					LogUI.Instance.log("[FF0000]As I clutch my throat one final time, the world around me starts to spin into eternal darkness...[FFFFFF]");
				}
				else if(turnsWithoutAir > 3) {
					MasterAudio.PlaySound("Choke");
				}
			}
		}
	}
}
