using UnityEngine;
using System;

[Serializable]
public class ArmorOxygen
{
    public UISprite radialUI;
    public UILabel labelUI;

    public int value = 100;
    public int maxValue = 100;

    /// <summary>
    /// Each turn this much station power is spent to produce oxygenGenerationPerTurn oxygen, e.g.
    /// 100 power for 2 oxygen.
    /// </summary>
    public int powerPerTurn = 100; // Cost for generating Oxygen, taken from the Station
    public int oxygenGenerationPerTurn = 2; // How much Oxygen per turn is generated?
}

public class Armor : MonoBehaviour
{
    [SerializeField]
    protected ArmorOxygen armorOxygen;

    [SerializeField]
	private tk2dSpriteAnimator spriteAnimator;
    private Station station;

    [SerializeField]
    private ArmorType armorType = ArmorType.Spacesuit;

    public Player player; // Player is the player!

    public ArmorType Type
    {
        get { return armorType; }
    }

    public tk2dSpriteAnimator SpriteAnimator
    {
		get { return spriteAnimator; }
    }
	
	public int Oxygen
    {
        get { return armorOxygen.value; }
        set { armorOxygen.value = value; }
    }

    public int MaxOxygen
    {
        get { return armorOxygen.maxValue; }
    }

    public enum ArmorType
    {
        Cloth, // Nothing!
        Spacesuit,
        Combatsuit
    }

	void Start () 
    {
        Singleton<RL.TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        station = FindObjectOfType<Station>();
	}

    // A suit that is taken off draws no more power.
    void OnDestroy()
    {
        Singleton<RL.TurnManager>.Instance.OnTakeTurn -= OnTakeTurn;
    }

    void OnTakeTurn()
    {
        // If the station cannot pay the full cost, no power is taken and no oxygen is made that
        // turn.
        if (station.Power >= armorOxygen.powerPerTurn)
        {
            station.Power -= armorOxygen.powerPerTurn;

            // The tank never holds more than MaxOxygen.
            Oxygen += armorOxygen.oxygenGenerationPerTurn;
            if (Oxygen > MaxOxygen)
            {
                Oxygen = MaxOxygen;
            }
        }
    }
}
