using UnityEngine;
using ProD;

/// <summary>
/// Requiring Bumpable makes invaders treat the door as an obstacle that can still be passed when
/// open.
/// </summary>
[RequireComponent(typeof(RL.Bumpable))]
public class Door : MonoBehaviour {
	#region Fields
	
	[SerializeField]
	private tk2dSpriteAnimator animator;
	
	private bool internalOpen;
	private bool open;
	private int turnsSinceOpened;
	
	public Address address; // Address of the Door in the Map Grid
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Gets the Sprite Animator that controls the door.
	/// </summary>
	public tk2dSpriteAnimator Animator
	{
		get { return animator; }
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Door"/> is open.
	/// </summary>
	/// <value><c>true</c> if it is open; otherwise, <c>false</c>.</value>
	public bool IsOpen
	{
		get { return open; }
	}
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Open the door.
	/// </summary>
	public void Open()
	{
		animator.Play("Open");
		
		ProD.Cell cell = Singleton<ProD.Manager>.Instance.playerController.CurrentMap.GetCell(address.x, address.y);
        // Resistance 0 lets light through the door cell so the field of view calculation sees past
        // it; Close sets it back to 1.
        cell.SetResistance(0.0f);
		
		Singleton<ProD.Manager>.Instance.playerController.CalculateFOV();
	}
	
	/// <summary>
	/// Close the door.
	/// </summary>
	public void Close()
	{
		animator.Play("Close");

        ProD.Cell cell = Singleton<ProD.Manager>.Instance.playerController.CurrentMap.GetCell(address.x, address.y);
        cell.SetResistance(1.0f);
	}
	
	/// <summary>
	/// Executed by the DPAD when we bump into this door.
	/// </summary>
	public void OnBump()
	{
		// Bumping an open door does nothing and takes no turn.
		if (!open)
		{
			// The sound plays only on the first bump; a further bump before the turn handler sets
			// open takes another turn without sound.
			if (!internalOpen)
			{
				MasterAudio.PlaySound("Door");
			}
		
			// The turn is taken before Open, so this turn's handler still sees internalOpen as
			// false and the door stays closed to invaders until the next turn.
			Singleton<RL.TurnManager>.Instance.TakeTurn();
			Open ();
			internalOpen = true;
		}
	}
	
	void Start () 
	{
		Singleton<RL.TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
		internalOpen = false;
		open = false;
		Close ();	
	}
	
	private void OnTakeTurn()
	{
		// Once set, open stays true through later turns until the auto-close below resets both
		// flags.
		if (internalOpen) // We did a move this turn
		{
			// Had to do this so it would be open during the FOV calc of this turn
			// of the player, and then all subsequent turns.
			open = true;
		}
		
		if (open)
		{
			turnsSinceOpened++;
			// The door closes on the fourth turn counted while it is open.
			if (turnsSinceOpened > 3)
			{
				turnsSinceOpened = 0;
				Close();
				open = false;
				internalOpen = false;
			}
		}
	}
	
	#endregion
}
