using System;
using UnityEngine;
using ProD;

public class InvadersGameEvent : GameEvent
{
    /// <summary>
    /// Limits invaders per room for a single event.
    /// </summary>
    private int MaxInvaders = 8; // Maximum number of Invaders we will place
	
	public InvadersGameEvent (long turnToExecute) : base(turnToExecute)
	{
		Debug.Log ("Invaders event to start on turn " + turnToExecute);
	}
	
	public override void OnExecute ()
	{
		Debug.Log ("Invaders event executed!");
		
		var map = Singleton<ProD.Manager>.Instance.playerController.CurrentMap;
		var rooms = map.Rooms;
		
		for (int i = 0; i < 200; i++) // Make up to 200 attempts at placing the event
		{
			var room = rooms[UnityEngine.Random.Range(0, rooms.Count)]; // Get a random room
			
            int chance = 0;
            if (room.Category == Room.RoomCategory.DockingArea)
            {
                // Use a higher chance of spawning in the Docking Area
                chance = 100;
            }
            else
            {
                chance = 4;
            }

            // Docking areas always pass; other rooms pass when the roll is 0 to 4, about 5 in 100
            // attempts.
            if (UnityEngine.Random.Range(0, 100) > chance)
            {
                continue;
            }
			
			int places;
			if (TryPlaceInvaders(map, room, out places))
			{
                MasterAudio.PlaySound("Invaders");
                Singleton<CameraShake>.Instance.DoShake(0.1f);
				
				Singleton<LogUI>.Instance.log("My Station Control Unit is flashing red: [FF0000]'INVADERS REGISTERED IN THE " + room.CategoryAsString + "'[FFFFFF]!");

				// Make everything in the room visible
				foreach (Cell cell in room.cellsInRoom)
				{
					cell.illuminated = true;
				}
				
				return; // Invaders placed successfully, get out of here
			}
		}
		
		Debug.Log("Invaders event failed to spawn!");
	}

	/// <summary>
	/// Each free Path cell gets an invader with a 6 in 100 chance, values 94 to 99, stopping once
	/// MaxInvaders is reached.
	/// </summary>
	private bool TryPlaceInvaders(Map map, Room room, out int numInvaders)
	{
		numInvaders = 0;

		var cells = room.GetCellsInRoom(map);
		foreach(Cell cell in cells)
		{
			if (cell.type == "Path")
			{
				var go = Materializer.prefabsMap[cell.x,cell.y];
				var equipment = go.GetComponentInChildren<RL.StationEquipment>();
				if (equipment != null)
				{
					continue; // There is already equipment here!!
				}
				
				var obstacle = go.GetComponentInChildren<RL.Bumpable>();
				if (obstacle != null)
				{
					continue; // Obstacle here already, like pipes
				}
				
				if (UnityEngine.Random.Range(0, 100) > 93)
				{
					// (Re)Place an Invader here
					var go2 = Singleton<Materializer>.Instance.PlacePrefab(map, cell.address, "Invader1", "Oryx Theme", "GameEvents");
					Invader invader = go2.GetComponent<Invader>();
					// Only placements carrying an Invader component are counted or get their
					// position set.
					if (invader != null)
					{
						invader.currentCell = cell;
						invader.address = cell.address;

						numInvaders += 1;
						if (numInvaders >= MaxInvaders)
						{
                            return true; // We have placed the maximum number of Invaders
						}
					}
				}
			}
		}

		if (numInvaders > 0)
		{
            return true; // We have placed at least one Invader
		}
		
		return false; // We could not place any invaders here.  Make another attempt.
	}
}
