using System.Collections.Generic;
using UnityEngine;
using ProD;

/// <summary>
/// Turns a generated world into objects: a tile for every cell, then the rooms' furnishings. It
/// also keeps the station-wide caps on repair kits and blaster rifles.
/// </summary>
public class Materializer : Singleton<Materializer>
{
	public int numRepairKits;
	public int maxRepairKits;
	public int numBlasterRifles;
	public int maxBlasterRifles;

	/// <summary>
	/// The tile object of each cell, by the cell's own address, as its callers read it: the world
	/// the game builds holds one map.
	/// </summary>
	public static GameObject[,] prefabsMap;

	private List<GameObject> materialized=new List<GameObject>();

	public void MaterializeWorldMap(WorldMap world){
		foreach(Map map in world.maps){
			prefabsMap=new GameObject[map.size_X, map.size_Y];
			float size=Singleton<Manager>.Instance.prefab_Size_X;
			foreach(Cell cell in map.cellsOnMap){
				GameObject tile=Instantiate(Resources.Load(map.theme+"/"+cell.type)) as GameObject;
				Address position=world.GetAddressWorldPosition(map, cell.address);
				tile.transform.position=new Vector3(position.x*size, 0, position.y*size);
				tile.AddComponent<CellManager>().cell=cell;
				prefabsMap[cell.x, cell.y]=tile;
				materialized.Add(tile);
			}
			foreach(Room room in map.Rooms){
				Decorate(map, room);
			}
		}
	}

	private static void Decorate(Map map, Room room){
		switch(room.Category){
			case Room.RoomCategory.Armory: Armory.Decorate(map, room); break;
			case Room.RoomCategory.CloningRoom: CloningRoom.Decorate(map, room); break;
			case Room.RoomCategory.ControlRoom: ControlRoom.Decorate(map, room); break;
			case Room.RoomCategory.DockingArea: DockingArea.Decorate(map, room); break;
			case Room.RoomCategory.EmergencyCenter: EmergencyCenter.Decorate(map, room); break;
			case Room.RoomCategory.EngineRoom: EngineRoom.Decorate(map, room); break;
			case Room.RoomCategory.LivingQuarters: LivingQuarters.Decorate(map, room); break;
			case Room.RoomCategory.StorageRoom: StorageRoom.Decorate(map, room); break;
			case Room.RoomCategory.Kitchen: GenericRoom.Decorate(map, room, new List<Address>()); break;
		}
	}

	/// <summary>
	/// Destroys what MaterializeWorldMap made; there is nothing to destroy before the first world.
	/// </summary>
	public void UnmaterializeWorldMap(WorldMap world){
		if(world==null){
			return;
		}
		foreach(GameObject tile in materialized){
			DestroyImmediate(tile);
		}
		materialized.Clear();
	}

	/// <summary>
	/// Puts a copy of the prefab theme/folder/name on the tile at the address, named name; with
	/// replace, an object of that name already on the tile goes first.
	/// </summary>
	public GameObject PlacePrefab(Map map, Address address, string name, string theme, string folder, bool replace=true){
		GameObject tile=prefabsMap[address.x, address.y];
		if(replace){
			foreach(Transform child in tile.transform){
				if(child.name==name){
					DestroyImmediate(child.gameObject);
				}
			}
		}
		GameObject placed=Instantiate(Resources.Load(theme+"/"+folder+"/"+name)) as GameObject;
		placed.name=name;
		placed.transform.parent=tile.transform;
		placed.transform.localPosition=Vector3.zero;
		foreach(Door door in placed.GetComponentsInChildren<Door>(true)){
			door.address=address;
		}
		foreach(RL.Searchable searchable in placed.GetComponentsInChildren<RL.Searchable>(true)){
			searchable.address=address;
		}
		foreach(RL.AirVent airVent in placed.GetComponentsInChildren<RL.AirVent>(true)){
			airVent.address=address;
		}
		foreach(RL.HullBreach hullBreach in placed.GetComponentsInChildren<RL.HullBreach>(true)){
			hullBreach.address=address;
		}
		foreach(Invader invader in placed.GetComponentsInChildren<Invader>(true)){
			invader.address=address;
		}
		return placed;
	}

	public GameObject GetGameObjectAt(Cell cell){
		return prefabsMap[cell.x, cell.y];
	}

	/// <summary>
	/// Shows each tile as the player sees it: in sight or lit by an event bright, memorized dimmed,
	/// never seen dark.
	/// </summary>
	public void Illuminate(Map map){
		Color dimmed=new Color(0.4f, 0.4f, 0.4f);
		foreach(Cell cell in map.cellsOnMap){
			GameObject tile=prefabsMap[cell.x, cell.y];
			tk2dSprite sprite=tile==null ? null : tile.GetComponent<tk2dSprite>();
			if(sprite==null){
				continue;
			}
			if(cell.inSight || cell.illuminated){
				sprite.color=Color.white;
			}
			else if(cell.memorized){
				sprite.color=dimmed;
			}
			else{
				sprite.color=Color.black;
			}
		}
	}
}
