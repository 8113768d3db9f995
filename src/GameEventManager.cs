using UnityEngine;
using System.Collections.Generic;
using ProD;
using RL;


public class GameEventManager : Singleton<GameEventManager>
{
	#region Fields
	
	[SerializeField]
	private int FromTurn = 20;
	[SerializeField]
	private int ToTurn = 400;
	
	private List<GameEvent> gameEvents = new List<GameEvent>();
	
	#endregion
	
	#region Methods
	
	void Start ()
	{
		// Events are checked after the turn, so TurnManager.turn already holds the current turn
		// number.
		Singleton<TurnManager>.Instance.OnPostTurn += OnPostTurn;
		
		// Initialize the Game Event System with some game events
		gameEvents = new List<GameEvent>();
		GenerateEvents(FromTurn, ToTurn, 3);
	}
	
	void OnPostTurn()
	{
		// Check for Events that need to be executed at this current turn
		List<GameEvent> gameEventsCopy = new List<GameEvent>(gameEvents);
		foreach (GameEvent gameEvent in gameEventsCopy)
		{
			// Exact equality, so an event whose turn was skipped over never fires and stays in the
			// list, blocking regeneration.
			if (gameEvent.TurnToExecute == Singleton<TurnManager>.Instance.turn)
			{
				gameEvents.Remove(gameEvent);
				gameEvent.OnExecute();
			}
		}
		
		// When we run out of events, generate a new set of events
		if (gameEvents.Count == 0)
		{
            // The later the turn, the more Game Events are generated over a shorter range of turns.
            if (Singleton<TurnManager>.Instance.turn > ToTurn * 4)
            {
                GenerateEvents(Singleton<TurnManager>.Instance.turn + (FromTurn / 2), Singleton<TurnManager>.Instance.turn + (ToTurn / 2), 12);
            }
            else if (Singleton<TurnManager>.Instance.turn > ToTurn * 2)
            {
                GenerateEvents(Singleton<TurnManager>.Instance.turn + (FromTurn / 2), Singleton<TurnManager>.Instance.turn + (ToTurn / 2), 6);
            }
            else
            {
                GenerateEvents(Singleton<TurnManager>.Instance.turn + FromTurn, Singleton<TurnManager>.Instance.turn + ToTurn, 3);
            }
		}
	}
	
	/// <summary>
	/// Generates Games Events that are some turn from now...
	/// </summary>
	public void GenerateEvents(long fromTurn, long toTurn, int maxEvents)
	{
		for (int i = 0; i < maxEvents; i++)
		{
			// Both bounds are converted to float, so the turn is a truncated float in [fromTurn,
			// toTurn] and may land on toTurn itself.
			long turn = System.Convert.ToInt64(UnityEngine.Random.Range(fromTurn, toTurn));
			// Values 50 to 99 give a hull breach and 0 to 49 an invasion, an even split.
			int results = UnityEngine.Random.Range(0, 100);
			
			// Place the event by chance
			if (results > 49)
			{
				// Hull breach
				HullBreachGameEvent gameEvent = new HullBreachGameEvent(turn);
				gameEvents.Add(gameEvent);
			}
			else 
			{
				// Invaders!
				InvadersGameEvent gameEvent = new InvadersGameEvent(turn);
				gameEvents.Add(gameEvent);
			}
		}
	}
	#endregion
}
