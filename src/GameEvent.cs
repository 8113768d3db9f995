using UnityEngine;

public abstract class GameEvent 
{
	/// <summary>
	/// Compared against TurnManager.turn for an exact match when deciding to run.
	/// </summary>
	private long turnToExecute; // When in the turn is the game event executed?
	
	public GameEvent(long turnToExecute)
	{
		this.turnToExecute = turnToExecute;
	}
	
	public long TurnToExecute
	{
	  get {return turnToExecute;} 
	}
	
	public abstract void OnExecute();
}
