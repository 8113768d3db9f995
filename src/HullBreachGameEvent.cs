using System;
using System.Collections.Generic;
using UnityEngine;
using ProD;

/// <summary>
/// The game event for hull breaches.  This is a random event.
/// </summary>
public class HullBreachGameEvent : GameEvent
{
	public HullBreachGameEvent (long turnToExecute) : base(turnToExecute)
	{
		Debug.Log ("Hull breach event to start on turn " + turnToExecute);
	}
	
	public override void OnExecute ()
	{
		Debug.Log ("Hull breach event executed!");
		
		Map map = Singleton<ProD.Manager>.Instance.playerController.CurrentMap;
		List<Room> rooms = map.Rooms;
		
		// Rooms are chosen with replacement, so the same room may be tried more than once; after
		// 200 failures the event is dropped.
		for (int i = 0; i < 200; i++) // Make up to 200 attempts at placing the event
		{
			var room = rooms[UnityEngine.Random.Range(0, rooms.Count)]; // Get a random room
			
			// Try to place the event in the room
			if (TryPlaceHullBreach(map, room))
			{
                MasterAudio.PlaySound("HullBreach");
                Singleton<CameraShake>.Instance.DoShake(1.0f);

				Singleton<LogUI>.Instance.log("My Station Control Unit is flashing red: [FF0000]'HULL BREACH IN THE " + room.CategoryAsString + "'[FFFFFF]!");

				// Make everything in the room visible
				foreach (Cell cell in room.cellsInRoom)
				{
					// Only cells of the chosen room are lit; neighbouring corridors stay as they
					// were.
					cell.illuminated = true;
				}
				
				return; // Hull breach placed sucessfully, get out of here
			}
		}
		
		Debug.Log("Hull breach event failed to spawn!");
	}

	/// <summary>
	/// Uses the first free Path cell found in the room, one with no equipment or obstacle.
	/// </summary>
	private static bool TryPlaceHullBreach(Map map, Room room)
	{
		var cells = room.GetCellsInRoom(map);
		foreach(Cell cell in cells)
		{
			if (cell.type == "Path")
			{
				// Assumes every Path cell has a prefab in the map; a missing one would throw here.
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
				
				// (Re)Place an StationEquipment Hull Breach here
				Singleton<Materializer>.Instance.PlacePrefab(map, cell.address, "HullBreach", "Oryx Theme", "GameEvents");
				
				return true; // Placed the Hull Breach Game Event successfully! Get out of here!!
			}
		}
		
		return false; // We could not place the event here. Make another attempt.
	}
}
