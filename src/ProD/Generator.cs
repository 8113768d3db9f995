/*
 * Builds a tile map in one static pass. Settings live in static fields that the two setters
 * overwrite and that keep their values across calls. Generate reads those fields to make a fresh
 * Map, lays out rooms and corridors through MethodLibrary, then changes cell types. It then gives
 * each uncategorised room a category: first one of each in a fixed order, then at random against
 * per-category quotas, and finally an unlimited random pick as a last resort. The setters must run
 * before Generate for their values to apply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProD{
	public static class Generator{

		/// <summary>
		/// Replaced by PrepareMap on every Generate call; the Map returned by Generate stays
		/// referenced here until the next call.
		/// </summary>
		private static Map map;

		private static bool frameMap;
		private static bool alternativeCorridors;
		
		/// <summary>
		/// Defaults used until SetGenericProperties runs; any value set later persists across
		/// Generate calls.
		/// </summary>
		private static int map_Size_X = 29;
		private static int map_Size_Y = 29;
		
		private static string theme = "Oryx Theme";
		
		private static string type_Abyss = "Abyss"; // IMPORTANT: THIS MUST BE A STANDARD ABYSS GENERATION ASSET
		private static string type_Path = "Path";
		private static string type_Wall = "Wall";
		
		private static int room_Min_X = 3;
		private static int room_Max_X = 11;
		private static int room_Min_Y = 3;
		private static int room_Max_Y = 11;
		private static int room_Freq = 10;
		private static int room_Retry = 6;
		private static bool create_Doors = true;
		
		private static int repeat = 12;
		
		/// <summary>
		/// Must run first in Generate, so that every later step works on a new Map sized and themed
		/// from the current fields.
		/// </summary>
		private static void PrepareMap(){
			
			map = new Map( map_Size_X, map_Size_Y );
			
			map.theme = theme;
			
		}
		
		/// <summary>
		/// Takes effect only on the next Generate, because PrepareMap reads these fields when it
		/// builds the Map.
		/// </summary>
		public static void SetGenericProperties( int map_Size_X_, int map_Size_Y_, string theme_ ){
			
			map_Size_X = map_Size_X_;
			map_Size_Y = map_Size_Y_;

			theme = theme_;
    }
		
		/// <summary>
		/// Every value is stored as given, with no range or ordering checks between the minimum and
		/// maximum room sizes.
		/// </summary>
		public static void SetSpecificProperties( string type_Abyss_, string type_Path_, string type_Wall_, int room_Min_X_, int room_Max_X_, int room_Min_Y_, int room_Max_Y_, int room_Freq_, int room_Retry_, bool create_Doors_, int repeat_, bool frameMap_, bool alternativeCorridors_ ){
			
			type_Abyss = type_Abyss_;
			type_Path = type_Path_;
			type_Wall = type_Wall_;
			
			room_Min_X = room_Min_X_;
			room_Max_X = room_Max_X_;
			room_Min_Y = room_Min_Y_;
			room_Max_Y = room_Max_Y_;
			room_Freq = room_Freq_;
			room_Retry = room_Retry_;
			create_Doors = create_Doors_;
			
			repeat = repeat_;
			
			frameMap = frameMap_;
			
			alternativeCorridors = alternativeCorridors_;
			
		}



    public static Map Generate()
    {

		PrepareMap();
			
		// Only the rooms in this returned list are categorised further down.
		List<Room> createdRooms = MethodLibrary.CreateRooms( map, type_Wall, type_Path, room_Min_X, room_Max_X, room_Min_Y, room_Max_Y, room_Freq, room_Retry, create_Doors );
			
		MethodLibrary.ConnectIsolatedAreas( map, type_Path, false, 1, false );

		// Abyss cells are turned into wall before the unreachable-cell conversion runs, so that
		// step also treats them as wall.
		MethodLibrary.SetCellsOfTypeAToB( map, type_Abyss, type_Wall );
			
		MethodLibrary.ConvertUnreachableCells( map, type_Wall, type_Abyss );
			
		if( frameMap ){ // will add a single-cell-wall around the map

			MethodLibrary.FrameMap( map, type_Wall, 1 );

		}
			
		MethodLibrary.SetCellResistance( map, type_Wall, 1 ); // give walls a resistance of 1
		MethodLibrary.SetCellResistance( map, "Door", 1 ); // all doors are created with a resistance of 1 (no other way to access this)

        // Per-category quotas for the random pass. Their sum, total = 1+2+1+3+2+3+2+10+4 = 28, is
        // used as the number of random tries per room.
        int cloningRoom_qnty = 1;
          int kitchen_qnty = 2;
          int controlRoom_qnty = 1;
          int erCenter_qnty = 3;
          int dockingArea_qnty = 2;

          int engineRoom_qnty = 3;
          int living_qnty = 2;
          int storageRoom_qnty = 10;
          int armory_qnty = 4;

          int total = cloningRoom_qnty + kitchen_qnty + controlRoom_qnty
            + erCenter_qnty + dockingArea_qnty + engineRoom_qnty + living_qnty
            + storageRoom_qnty + armory_qnty;
          // Unity's integer Random.Range excludes its upper bound, so draws fall in 0..8. Each of
          // these nine values is paired with one quota counter below.
          int maxId = 9;
          // Count the rooms given each category. The fixed first pass sets each counter to 1,
          // which already fills the cloning and control quotas of 1, so the quota pass never
          // accepts those two values.
          int cloningCount = 0;
          int living = 0;
          int engineCount = 0;
          int controlCount = 0;
          int stor = 0;
          int armor = 0;
          int emergCo = 0;
          int dockingCo = 0;
          int kitchenCo = 0;

        for (Int32 i = 0; i < createdRooms.Count; i++)
        {
            // Rooms that already carry a category are left unchanged and add nothing to the
            // counters.
            if (createdRooms[i].Category == Room.RoomCategory.NONE)
            {
                // The first nine uncategorised rooms get one of each category in this fixed order.
                // Each branch fires only while its counter is still zero.
                if (cloningCount == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.CloningRoom;
                    cloningCount++;

                }
                else if (emergCo == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.EmergencyCenter;
                    emergCo++;

                }
                else if (dockingCo == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.DockingArea;
                    dockingCo++;

                }
                else if (engineCount == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.EngineRoom;
                    engineCount++;

                }
                else if (controlCount == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.ControlRoom;
                    controlCount++;

                }
                else if (armor == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.Armory;
                    armor++;

                }
                else if (living == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.LivingQuarters;
                    living++;

                }
                else if (stor == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.StorageRoom;
                    stor++;

                }
                else if (kitchenCo == 0)
                {

                    createdRooms[i].Category = Room.RoomCategory.Kitchen;
                    kitchenCo++;

                }
                else
                {
                  // Draws up to 28 times and stops at the first draw whose counter is still below
                  // its quota. For example, drawing 4 with stor at 3 assigns category 4 and raises
                  // stor to 4, while drawing 0 is always rejected.
                  for (int r = 0; r < total; r++)
                  {

                    int rndm = UnityEngine.Random.Range(0, maxId);

                    if (rndm == 6
                        && armor < armory_qnty)
                    {

                      createdRooms[i].Category = (Room.RoomCategory)rndm;
                      armor++;
                      break;

                    }

                    if (rndm == 0
                        && cloningCount < cloningRoom_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        cloningCount++;
                        break;

                    }

                    if (rndm == 2
                        && controlCount < controlRoom_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        controlCount++;
                        break;
                    }

                    if (rndm == 8
                        && dockingCo < dockingArea_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        dockingCo++;
                        break;

                    }

                    if (rndm == 7
                        && emergCo < erCenter_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        emergCo++;
                        break;

                    }

                    if (rndm == 3
                        && engineCount < engineRoom_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        engineCount++;
                        break;

                    }

                    if (rndm == 5
                        && kitchenCo < kitchen_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        kitchenCo++;
                        break;

                    }

                    if (rndm == 1 
                        && living < living_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        living++;
                        break;

                    }

                    if (rndm == 4
                        && stor < storageRoom_qnty)
                    {

                        createdRooms[i].Category = (Room.RoomCategory)rndm;
                        stor++;
                        break;

                    }


                }
                // Reached when all draws missed, for instance once every reachable quota is full.
                // A further draw in 0..8 is then cast straight to a category with no quota check
                // and no counter update.
                if (createdRooms[i].Category == Room.RoomCategory.NONE)
                {
                  int leftOvers = UnityEngine.Random.Range(0, maxId);
                  createdRooms[i].Category = (Room.RoomCategory)leftOvers;
                }
                }

            }

        }

		// The Map built by this call, still held in the static field until Generate runs again.
		return map;
	}

}
}
