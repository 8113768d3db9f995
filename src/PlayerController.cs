/*
 * Moves the player around a grid map taken from a WorldMap, turning keyboard input into one-cell
 * moves or waits, and handles bumping, item pickup, field of view and death. SetupPlayer must run
 * first: it stores the world and scales the transform, then MovePlayerToMap picks the map and
 * spawn cell. Every move goes through MoveToCell, which asks CanMoveTo, repositions the transform,
 * recomputes lighting, advances the TurnManager and picks up any item underneath. Update reads
 * keys each frame through the TestInput helpers, using key_active and key_timers to fire a held
 * key once and then repeat it. currentWorld, currentMap and currentCell are the shared state;
 * while world or map is null, Update does nothing and MoveToCell refuses to move.
 */
using UnityEngine;
using URLK;
using RL;
using System.Collections.Generic;
using ProD;

public class PlayerController : MonoBehaviour
{
	
	/// <summary>
	/// Y coordinate given to the transform on every move; grid coordinates map onto X and Z.
	/// </summary>
	public float layer;
	
	/// <summary>
	/// Chooses which Unity key query TestInput uses: DOWN for pressed this frame, UP for released
	/// this frame, HELD for held down.
	/// </summary>
	public enum InputKeyState {DOWN, UP, HELD};
	
	/// <summary>
	/// When false, Update never checks the four diagonal inputs.
	/// </summary>
	public bool allowCrossMovement = true;
	public bool CameraFollow = true;
	
	/// <summary>
	/// When true, SetCamera hands this transform to the camera tracker and MoveToCell stops pushing
	/// camera positions itself.
	/// </summary>
	public bool AutomaticalTracking = false;
	public tk2dSpriteAnimator spriteAnimator;
	
	public Player player;
	
	public float[,] CurrentFov{get{return fov;}}
	public Map CurrentMap{get{return currentMap;}}
	public Address CurrentAddress
	{
		get
		{
			if(currentCell == null)
			{
				Singleton<LogUI>.Instance.log("[FF0000]FROM DEVELOPER: Sorry, didn't find time to fix this bug in time for 7DRL.[FFFFFF]");
				player.Alive = false;
				return new Address(0,0);
			}
			return currentCell.address;
		}
	}
	
	/// <summary>
	/// Seconds a held key must stay down before its action repeats; see the timer loop in Update.
	/// </summary>
	public float keyRepeatDelay = 0.15f;
	
	private Map currentMap;
	private WorldMap currentWorld;
	private Cell currentCell;
	private ShadowFOV fov_solver;
	/// <summary>
	/// Light values from the last CalculateFOV call, null until the first successful move.
	/// </summary>
	public float[,] fov;
	/// <summary>
	/// Attacks taken while wearing the Combatsuit; only reset in Awake.
	/// </summary>
	private int numHits;
	
	private CameraObjectTracker myCameraTracker;
	
	/// <summary>
	/// Indexed 0 north, 1 south, 2 west, 3 east, 4 northeast, 5 southeast, 6 northwest, 7
	/// southwest, 8 wait. key_active marks keys whose action has fired and not yet been released;
	/// key_timers holds seconds since the last repeat.
	/// </summary>
	private bool[] key_active;
	private float[] key_timers;
	
	public bool firstTurn = true;
	
	private bool inputActive = true;
	
	public bool InputActive{
		get{
			return inputActive;
		}
		set{
			inputActive = value;
		}
	}
	
	public void Awake()
	{
		// The first successful MoveToCell is the spawn and must not cost a turn; it clears this
		// flag.
		firstTurn = true;
		SetCamera("Main Camera");
		fov_solver = new ShadowFOV();
		key_active = new bool[9];
		key_timers = new float[9];
		
		for(int i = 0; i < 9; i ++)
		{
			key_active[i] = false;
			key_timers[i] = 0;
		}
		
		numHits = 0;
	}
	
	public void SetupPlayer(WorldMap newWorld)
	{
		SetupPlayer(newWorld, new Address(0,0), null);
	}
	
	public void SetupPlayer(WorldMap newWorld, Address mapAdress, Address spawnPoint)
	{
		// An empty or zero-sized world leaves currentWorld null, so Update and MoveToCell stay
		// inert.
		if(newWorld.maps == null || newWorld.size_X <= 0 || newWorld.size_Y <= 0)
			return;
		
		currentWorld = newWorld;
		
		// Scale is set before the move because MoveToCell multiplies grid addresses by localScale.
		// Example: scale 2 and world address (3,5) give position (6, layer, 10).
		float scaleFactor = Singleton<Manager>.Instance.prefab_Size_X;
		transform.localScale = new Vector3(scaleFactor, 1, scaleFactor);
		
		MovePlayerToMap(mapAdress, spawnPoint);

	}
	
	public void MovePlayerToMap(Address mapAdress, Address spawnPoint)
	{

		// Out-of-range map addresses are ignored and the player stays where it was.
		if(currentWorld==null||
		   mapAdress.x < 0 || mapAdress.x >= currentWorld.size_X || 
		   mapAdress.y < 0 || mapAdress.y >= currentWorld.size_Y)
			return;
		
		currentMap = currentWorld.maps[mapAdress.x,mapAdress.y];
		
		if (spawnPoint == null) {												// Spawn player at random spot
			bool spawned = false;
			// Spawn Player in first room
			foreach(Room r in currentMap.Rooms) {
				// Only cloning rooms are searched; within one, the first Path cell whose prefab
				// holds a CloneMachine decides the spawn.
				if(r.Category == Room.RoomCategory.CloningRoom)
				{
					List<Cell> fromRoom = MethodLibrary.GetListOfCellType("Path", currentMap, r);
					foreach(Cell c in fromRoom) {
						GameObject originalMapObj = Materializer.prefabsMap[c.x, c.y];
						if(originalMapObj == null)
							continue;
						CloneMachine cloneMachine = originalMapObj.GetComponentInChildren<RL.CloneMachine>();
						if(cloneMachine == null)
							continue;
						List<Cell> getCellsNextTo = MethodLibrary.FindNeighbourCells(currentMap, c.x, c.y, true);
						List<Cell> getCellsNextOfTypePath = new List<Cell>();
						foreach(Cell n in getCellsNextTo) {
							// A cell that a door or furniture blocks is no spawn cell.
							if(n.type == "Path" && GetBlockingObjectAt(n) == null) {
								getCellsNextOfTypePath.Add(n);
							}
						}
						// The spawned flag ends both loops, so only the first clone machine found
						// is used; the player lands on a random unblocked Path neighbour of it.
						spawned = true;
						MoveToCell(getCellsNextOfTypePath[Random.Range(0,getCellsNextOfTypePath.Count)]);
						break;
					}
				}
				if(spawned) break;
			}
			// Spawn Player in random Path
			if(!spawned) {
				// Used when no clone machine was found: any Path cell on the map.
				List<Cell> path = MethodLibrary.GetListOfCellType("Path", currentMap);
				MoveToCell(path[Random.Range(0,path.Count)]);
			}
		}
		else
		{													// Spawn player at spawnPoint (if any)
			// An explicit spawn point is used as given; MoveToCell still refuses it if the cell
			// cannot be entered.
			MoveToCell(currentMap.GetCell(spawnPoint.x, spawnPoint.y));
		}
	}
	
	/// <summary>
	/// A Bumpable blocks movement unless it also has an open Door; returns the blocking object, or
	/// null.
	/// </summary>
	private GameObject GetBlockingObjectAt(Cell targetCell)
	{
		GameObject fromObject = Singleton<Materializer>.Instance.GetGameObjectAt(targetCell);
		if(fromObject != null)
		{
			RL.Bumpable bumpable = fromObject.GetComponentInChildren<RL.Bumpable>();
			if(bumpable) {
				Door door = fromObject.GetComponentInChildren<Door>();
				if(door == null || door.IsOpen == false)
					return fromObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A blocking object receives OnBump. Apart from that, only Path and Door cells can be entered.
	/// </summary>
	private bool CanMoveTo(Cell targetCell)
	{
		
		GameObject fromObject = GetBlockingObjectAt(targetCell);
		if(fromObject != null)
		{
			fromObject.BroadcastMessage("OnBump", SendMessageOptions.DontRequireReceiver);
			// Remembered so the next MoveToCell call sends OnBumpLeave to it, whether or not that
			// move succeeds.
			bumpedGameobject = fromObject;
			return false;
		}
		
		if(targetCell.type == "Path" || targetCell.type == "Door")
			return true;

		return false;
	}
	
	private void PickupItem(Cell targetCell)
	{
		
		GameObject go = Singleton<Materializer>.Instance.GetGameObjectAt(targetCell);
		PickupItem(go);
		
	}
	
	public void PickupItem(string type, Address address)
	{
		// Creates the item prefab of the given type at the address on the current map, then runs
		// the same pickup as stepping onto it.
		GameObject go = Singleton<Materializer>.Instance.PlacePrefab(CurrentMap, address, type, "Oryx Theme", "Items", true);
		PickupItem(go);
		
	}
	
	public void PickupItem(GameObject go)
	{
		if(go != null)
		{
			// Objects without a UsableItem are ignored. Only RepairKit and BlasterRifle types go
			// into the inventory; any other usable item is still logged, sounded and has its
			// sprite hidden.
			RL.UsableItem usableItem = go.GetComponentInChildren<RL.UsableItem>();
			if(usableItem)
			{
				Debug.Log("Picked up item "+usableItem.Description);
				Singleton<LogUI>.Instance.log("I pick up the "+usableItem.Description);
				
				MasterAudio.PlaySound("PickUpCoin");
				
				if(usableItem.Type == "RepairKit")
				{
					player.Inventory.AddItem(usableItem as RepairKit);
				}
				if(usableItem.Type == "BlasterRifle"){
					player.Inventory.AddItem(usableItem as BlasterRifle);	
				}
				// Hiding only the sprite's object leaves the item's own GameObject in place.
				if(usableItem.Sprite != null)
					usableItem.Sprite.gameObject.SetActive(false);
			}
		}
	}
	
	public bool MoveToCell(Cell targetCell)
	{
		// Any bump from the previous attempt ends first, even if this call then fails.
		if(bumpedGameobject)
		{
			bumpedGameobject.BroadcastMessage("OnBumpLeave", SendMessageOptions.DontRequireReceiver);
			bumpedGameobject = null;
		}
		if(currentWorld == null || currentMap == null)
			{
				
			return false;
		}
		
		if(CanMoveTo(targetCell))
		{
			// Converts the cell's map-local coordinates to world-grid coordinates before scaling.
			Address p = currentWorld.GetAddressWorldPosition(currentMap, new Address(targetCell.x, targetCell.y));
			
			float xp = transform.localScale.x*p.x;
			float yp = transform.localScale.z*p.y;
			
			transform.position = new Vector3(xp, layer, yp);
			currentCell = targetCell;
			// Lighting is computed from currentCell, so this must follow the assignment above.
			CalculateFOV();
			// Spawning also passes through here; only later moves advance the turn and play a
			// footstep.
			if(!firstTurn)
			{
				Singleton<TurnManager>.Instance.TakeTurn();
				MasterAudio.PlaySound("Footstep");
			
			}
			else 
			{
				firstTurn = false;
			}
			// With automatic tracking the camera follows the transform on its own, so no position
			// is pushed.
			if(CameraFollow && AutomaticalTracking == false && myCameraTracker != null)
			{
				myCameraTracker.SetCameraToPosition(transform.position);
			}
			
			//Title
			Room currentRoom = MethodLibrary.GetRoomAt(currentMap, new Address(currentCell.x, currentCell.y));
			if(currentRoom != null) {
				Singleton<GUIManager>.Instance.Title = currentRoom.CategoryAsString;
			} else {
				Singleton<GUIManager>.Instance.Title = "In a Corridor";
			}
			// Entering a cell picks up whatever usable item lies there.
			PickupItem(currentCell);
			
			return true;
		}
		return false;
	}
	
	public void CalculateFOV()
	{
		// Shadow-casting field of view with radius 12 from the current cell, then fed to the map's
		// lighting and the Materializer's visuals. Needs currentMap and currentCell to be set.
		fov = fov_solver.calculateFOV(currentMap.cellsOnMapAsResistance, 
							currentCell.x, 
							currentCell.y,
							12.0f);
		
		currentMap.illuminate(fov, 0.2f);
		Singleton<Materializer>.Instance.Illuminate(currentMap);
	}
	
	public void SetCamera(string cameraName)
	{
		// Looks the camera up by object name; Awake passes "Main Camera".
		myCameraTracker = GameObject.Find(cameraName).GetComponent<CameraObjectTracker>();
		if(AutomaticalTracking)
		{
			myCameraTracker.AutomaticalTracking = true;
			myCameraTracker.Target = this.transform;
		}
	}
	
	void Update()
	{
		
		if(currentWorld == null || currentMap == null)
			return;
		
		// No input is read while the game-over or main menu screens are up.
		if(Singleton<GUIManager>.Instance.IsGameOver || Singleton<GUIManager>.Instance.IsMainMenu)
		{
			return;
		}
		
		if(player != null) {
			// A dead player triggers the death sound, Dead animation and game-over screen instead
			// of input handling.
			if(!player.Alive)
			{
				MasterAudio.PlaySound("Death");
				spriteAnimator.Play("Dead");
				Singleton<GUIManager>.Instance.gameOver();
				return;
			}
		}
		
		// Timers only grow while a key is active; once one passes keyRepeatDelay it wraps to 0,
		// and that zero is what lets the action fire again below.
		for(int i = 0; i < 9; i ++)
		{
			if(key_active[i])
			{
				key_timers[i] += Time.deltaTime;
				
				if(key_timers[i] > keyRepeatDelay)
				{
					key_timers[i] = 0;
				}
			}
			else
			{
				key_timers[i] = 0;
			}
		}
		
		bool shift_down = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);

		if (InputActive) {
			
			// The chain is ordered: cardinal moves win over waiting, and diagonals are checked
			// only when no cardinal or wait key is held, so at most one action happens per frame.
			if(TestInputNorth(InputKeyState.HELD))
			{
				// Fires on the first frame a key is held, then only when its timer truncates to
				// under 1 ms, which in practice means right after the wrap. Example: with delay
				// 0.15 and 16 ms frames, the move fires, several frames pass, and it fires again
				// once the timer exceeds 0.15 and resets.
				if(!key_active[0] || (key_active[0] && ((int)(key_timers[0] * 1000) < 1)))
				{
					spriteAnimator.Play("WalkUp");
					MoveToCell(currentMap.cellsOnMap[currentCell.x, currentCell.y+1]);
					key_active[0] = true;
				}
			}
			
			else if(TestInputSouth(InputKeyState.HELD))
			{
				
				if(!key_active[1] || (key_active[1] && ((int)(key_timers[1] * 1000) < 1)))
				{
					spriteAnimator.Play("WalkDown");
					MoveToCell(currentMap.cellsOnMap[currentCell.x, currentCell.y-1]);
					key_active[1] = true;
				}
			}
			
			else if(TestInputWest(InputKeyState.HELD))
			{
				if(!key_active[2] || (key_active[2] && ((int)(key_timers[2] * 1000) < 1)))
				{
					spriteAnimator.Play("WalkLeft");
					MoveToCell(currentMap.cellsOnMap[currentCell.x-1, currentCell.y]);
					key_active[2] = true;
				}
			}
			
			else if(TestInputEast(InputKeyState.HELD))
			{
				if(!key_active[3] || (key_active[3] && ((int)(key_timers[3] * 1000) < 1)))
				{
					spriteAnimator.Play("WalkRight");
					MoveToCell(currentMap.cellsOnMap[currentCell.x+1, currentCell.y]);
					key_active[3] = true;
				}
			}
			
			else if(Input.GetKey(KeyCode.Keypad5) || Input.GetKey(KeyCode.X))
			{
				if(!key_active[8] || (key_active[8] && ((int)(key_timers[8] * 1000) < 1)))
				{
					// Waiting spends a turn without moving.
					Singleton<TurnManager>.Instance.TakeTurn();
					key_active[8] = true;
				}
			}
			
			else if(allowCrossMovement)
			{
				// Diagonals share the arrow keys with cardinals and are told apart by Shift, so
				// Shift+Up moves northeast while Up alone moves north.
				if(TestInputNorthEast(InputKeyState.HELD))
				{
					if(!key_active[4] || (key_active[4] && ((int)(key_timers[4] * 1000) < 1)))
					{
						spriteAnimator.Play("WalkRight");
						MoveToCell(currentMap.cellsOnMap[currentCell.x+1, currentCell.y+1]);
						key_active[4] = true;
					}
				}
				
				else if(TestInputSouthEast(InputKeyState.HELD))
				{
					if(!key_active[5] || (key_active[5] && ((int)(key_timers[5] * 1000) < 1)))
					{
						spriteAnimator.Play("WalkRight");
						MoveToCell(currentMap.cellsOnMap[currentCell.x+1, currentCell.y-1]);
						key_active[5] = true;
					}
				}
				
				else if(TestInputNorthWest(InputKeyState.HELD))
				{
					if(!key_active[6] || (key_active[6] && ((int)(key_timers[6] * 1000) < 1)))
					{
						spriteAnimator.Play("WalkLeft");
						MoveToCell(currentMap.cellsOnMap[currentCell.x-1, currentCell.y+1]);
						key_active[6] = true;
					}
				}
				
				else if(TestInputSouthWest(InputKeyState.HELD))
				{
					if(!key_active[7] || (key_active[7] && ((int)(key_timers[7] * 1000) < 1)))
					{
						spriteAnimator.Play("WalkLeft");
						MoveToCell(currentMap.cellsOnMap[currentCell.x-1, currentCell.y-1]);
						key_active[7] = true;
					}
				}
			}
		}
			
		// Releases are checked outside the InputActive block so a key let go while input is
		// disabled still becomes inactive.
		if(TestInputNorth(InputKeyState.UP))
		{
			key_active[0] = false;
		}
		if(TestInputSouth(InputKeyState.UP))
		{
			key_active[1] = false;
		}
		if(TestInputWest(InputKeyState.UP))
		{
			key_active[2] = false;
		}
		if(TestInputEast(InputKeyState.UP))
		{
			key_active[3] = false;
		}		
		if(TestInputNorthEast(InputKeyState.UP))
		{
			key_active[4] = false;
		}
		if(TestInputSouthEast(InputKeyState.UP))
		{
			key_active[5] = false;
		}
		if(TestInputNorthWest(InputKeyState.UP))
		{
			key_active[6] = false;
		}
		if(TestInputSouthWest(InputKeyState.UP))
		{
			key_active[7] = false;
		}		
		if(Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyUp(KeyCode.X))
		{
			key_active[8] = false;
		}
		
		}
	
	
	void OnAttack() {
		// The Combatsuit absorbs the first attack: numHits becomes 1 and the player lives; the
		// second attack makes it 2 and kills. Without the suit one attack kills.
		if(player.ArmorType == Armor.ArmorType.Combatsuit) {
			numHits++;
			if(numHits > 1) {
				Singleton<LogUI>.Instance.log("[FF0000]The sucker takes a bite of me! I'm... I'm dying! He's eating me alive![FFFFFF]");
				player.Alive = false;
			}
		} else {
			Singleton<LogUI>.Instance.log("[FF0000]The sucker takes a bite of me! I'm... I'm dying! He's eating me alive![FFFFFF]");
			player.Alive = false;
		}
	}
	
	public bool TestInputNorth(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.UpArrow, KeyCode.Keypad8, KeyCode.K, state);
	}
	
	public bool TestInputSouth(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.DownArrow, KeyCode.Keypad2, KeyCode.J, state);
	}
	
	public bool TestInputWest(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.LeftArrow, KeyCode.Keypad4, KeyCode.H, state);;
	}
	
	public bool TestInputEast(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.RightArrow, KeyCode.Keypad6, KeyCode.L, state);;
	}
	
	public bool TestInputNorthEast(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.UpArrow, KeyCode.Keypad9, KeyCode.U, state, true);
	}
	
	public bool TestInputNorthWest(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.LeftArrow, KeyCode.Keypad7, KeyCode.Y , state, true);
	}
	
	public bool TestInputSouthEast(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.RightArrow, KeyCode.Keypad3, KeyCode.N, state, true);
	}
	
	public bool TestInputSouthWest(InputKeyState state = InputKeyState.HELD)
	{
		return TestInput(KeyCode.DownArrow, KeyCode.Keypad1, KeyCode.B, state, true);
	}
	
	/// <summary>
	/// The shift state must equal shift_down for keyA, the arrow key, to count; keyB and keyC,
	/// keypad and letter, count regardless. Cardinal tests pass false and diagonal tests true, so
	/// Shift turns arrows into diagonals.
	/// </summary>
	public bool TestInput(KeyCode keyA, KeyCode keyB, KeyCode keyC, InputKeyState state = InputKeyState.HELD, bool shift_down = false)
	{
		bool isDown = (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift));
		
		switch(state)
		{
			case InputKeyState.DOWN:
			if((isDown == shift_down &&Input.GetKeyDown(keyA)) || 
				(Input.GetKeyDown(keyB) ||
				 Input.GetKeyDown(keyC)))
			{
				return true;
			}
			break;
			
			case InputKeyState.UP:
			if((isDown == shift_down && Input.GetKeyUp(keyA)) || 
				(Input.GetKeyUp(keyB) ||
				 Input.GetKeyUp(keyC)))
			{
				return true;
			}
			break;
			
			case InputKeyState.HELD:
			if((isDown == shift_down && Input.GetKey(keyA)) || 
				(Input.GetKey(keyB) ||
				 Input.GetKey(keyC)))
			{
				return true;
			}
			break;
		}
		
		return false;
	}
	
	private GameObject bumpedGameobject;	
}
