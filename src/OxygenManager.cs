using System.Collections.Generic;
using ProD;
using RL;

/// <summary>
/// Subscribes in Awake, so TurnManager must already exist. Each post-turn runs gather, vent, breach
/// and propagation in that order.
/// </summary>
public class OxygenManager : Singleton<OxygenManager> {

	public int totalOxygenGenerated;
	public List<AirGenerator> airGenerators = new List<AirGenerator>();
	public List<AirVent> airVents = new List<AirVent>();
	public List<HullBreach> hullBreaches = new List<HullBreach>();

	private void Awake() {

		TurnManager.Instance.OnPostTurn += OnPostTurn;
	}

	private void OnPostTurn() {

		//
		// Part A
		//
		// Gather up all the oxygen from all of the air generators on the map.
		//

		totalOxygenGenerated = 0;

		foreach(AirGenerator airGenerator in airGenerators) {

			totalOxygenGenerated = totalOxygenGenerated + airGenerator.Oxygen;
		}

		//
		// Part B
		//
		// See how many air vents are active, and pump the oxygen into
		// each one with equal distribution across all of them.
		//
		// Then see how much oxygen is remaining after the dispersion,
		// and distribute the remaining oxygen back over all the air
		// generators that supplied the initial oxygen, and set
		// their oxygen supplies to that new amount.
		//
		// Also, factor in the activation of the air vent.
		//

		int sum = 0;

		foreach(AirVent airVent in airVents) {

			if(airVent.IsPoweredUp) {
				sum++;
			}
		}

		// With no powered vents nothing is emitted and generators keep their oxygen untouched.
		if(sum > 0) {

			// Rounded share per powered vent. For example, 10 oxygen over 3 vents gives 3 each.
			int oxygenValue = System.Convert.ToInt32((float)totalOxygenGenerated / (float)sum);
			int remainingOxygen = 0;

			foreach(AirVent airVent in airVents) {

				if(airVent.IsPoweredUp) {
					int rest;
					airVent.EmitOxygen(oxygenValue, out rest);
					remainingOxygen += rest;
				}
			}

			// Generator contents are overwritten with an equal rounded share of what every vent
			// handed back.
			// For example, 5 over 2 generators gives 2, because Convert.ToInt32 rounds 2.5 to
			// even.
			foreach(AirGenerator airGenerator in airGenerators) {

				airGenerator.Oxygen = System.Convert.ToInt32((float)remainingOxygen / (float)airGenerators.Count);
			}
		}

		//
		// Part C
		//
		// Iterate all hull breach objects, and have them absorb
		// any remaining oxygen.
		//

		foreach(HullBreach hullBreach in hullBreaches) {

			// Breaches run after the vents, so they act on oxygen already emitted this turn.
			hullBreach.AbsorbOxygen();
		}

		//
		// Part D
		//
		// Have the appropriate objects propagate the
		// cell values according to the current algorithm.
		//
		// This way the oxygen shows up for seeing.
		//

		Manager.Instance.playerController.CurrentMap.PropagateCellValues();
		// Cell values are propagated first, then the coroutine evens them out over later frames.
		StartCoroutine(Manager.Instance.playerController.CurrentMap.EvenOutPropagation());
	}
}
