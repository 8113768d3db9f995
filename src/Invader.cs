using System;
using System.Collections.Generic;
using UnityEngine;
using ProD;

/// <summary>
/// Invader character.
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class Invader : MonoBehaviour
{
    public Address address; // Address of the Invader in the Map Grid
    public Cell currentCell; // The cell we are standing on

    private tk2dSpriteAnimator animator;

    private bool alive = true;

    /// <summary>
    /// Gets a value indicating whether this <see cref="Invader"/> is alive.
    /// </summary>
    /// <value><c>true</c> if alive; otherwise, <c>false</c>.</value>
    public bool Alive
    {
        get { return alive; }
    }

    /// <summary>
    /// Called when hit with a shot from the Blaster
    /// </summary>
    public void HitWithShot()
    {
        if (alive)
        {
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                Singleton<LogUI>.Instance.log("[00FF00]My shot hits the damn thing in the gut! It crumbles into a pulp, a dead pulp![FFFFFF]");
            }
            else
            {
                Singleton<LogUI>.Instance.log("[00FF00]My shot hits the damn thing in the head! It dies in a glory of green goo![FFFFFF]");
            }

            alive = false;

            RL.Searchable searchable = GetComponent<RL.Searchable>();
            if (searchable != null)
            {
                searchable.HostIsAlive = false;
            }

            animator.Play("Dead");
            MasterAudio.PlaySound("MonsterDeath");
        }
        else
        {
            Singleton<LogUI>.Instance.log("[00FF00]My shot hits the dead pulp, splattering green goo about![FFFFFF]");
            MasterAudio.PlaySound("Hit");
        }
    }

	void Start () 
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        Singleton<RL.TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
	}

    void OnBump()
    {
        if (alive)
        {
            Singleton<LogUI>.Instance.log("[00FF00]I punch the sucker as hard as I can! It drops like a sack of... green, dead goo![FFFFFF]");

            alive = false;

            RL.Searchable searchable = GetComponent<RL.Searchable>();
            if (searchable != null)
            {
                searchable.HostIsAlive = false;
            }

            animator.Play("Dead");
            MasterAudio.PlaySound("MonsterDeath");
        }
        else
        {
            Singleton<LogUI>.Instance.log("[00FF00]I kick the dead pulp of green goo! Wham! It wobbles.[FFFFFF]");
            MasterAudio.PlaySound("Hit");
        }
    }

    void OnTakeTurn()
    {
        if (!alive) return;

		var map = Singleton<ProD.Manager>.Instance.playerController.CurrentMap;
		
		Cell targetCell;

		// Make one attempt to move towards the player: nothing changes between attempts, so a
		// failed one would only repeat itself, biting and draining oxygen again.
		int statusDistance = 1;
		while (statusDistance > 0)
		{
			statusDistance--;
			
			var playerAddress = Singleton<ProD.Manager>.Instance.playerController.CurrentAddress;
	        var xOffset = Mathf.Clamp(playerAddress.x - address.x, -1, 1);
	        var yOffset = Mathf.Clamp(playerAddress.y - address.y, -1, 1);
			bool moved = false;
					
	        // Diagonal first, then horizontal, then vertical; if the player is in any of these
	        // cells, CanMoveTo attacks and the invader does not move. A straight step has no
	        // horizontal and vertical to fall back on: they are its own cell and the same step.
	        targetCell = map.GetCell(address.x + xOffset, address.y + yOffset);
	        if (CanMoveTo(targetCell))
	        {
				currentCell = targetCell;
				address = currentCell.address;
				moved = true;
	        }
	        else if (xOffset != 0 && yOffset != 0)
			{
		        // Check to see if we can move horizontally
				if (CanMoveTo(map.GetCell(address.x + xOffset, address.y)))
				{
					currentCell = map.GetCell(address.x + xOffset, address.y);
					address = currentCell.address;
					moved = true;
				}
		        // Check to see if we can move vertically
		        else if (CanMoveTo(map.GetCell(address.x, address.y + yOffset)))
				{
					currentCell = map.GetCell(address.x, address.y + yOffset);
					address = currentCell.address;
					moved = true;
				}
			}
						
            // Apply poisoned gas (area of effect)
            currentCell.oxygen -= 4;
            if (currentCell.oxygen < 0)
            {
                currentCell.oxygen = 0;
            }

			// Apply area of effect
	        List<Cell> neighbours = MethodLibrary.FindNeighbourCells(map, currentCell.x, currentCell.y, true, false);
	        foreach (Cell neighbour in neighbours)
	        {
	            neighbour.oxygen -= 2;
	            if (neighbour.oxygen < 0)
	            {
	                neighbour.oxygen = 0;
	            }
	        }
			
            // Play the direction animation
	        var newTarget = Materializer.prefabsMap[currentCell.x, currentCell.y];
	        if (newTarget)
	        {
	            // Parenting to the tile prefab puts the sprite on the new cell.
	            transform.parent = newTarget.transform;
	            transform.localPosition = Vector3.zero;
	        }
	        
		    // Diagonal directions reuse the left or right walk animations. An offset of (0,0)
		    // matches no case.
		    switch(URLK.Direction.getDirection(xOffset, yOffset))
		    {
		        case URLK.Direction.DIR.North:
		            animator.Play("WalkUp");
		        break;
		
		        case URLK.Direction.DIR.South:
		            animator.Play("WalkDown");
		        break;

		        case URLK.Direction.DIR.East:
		            animator.Play("WalkRight");
		        break;

		        case URLK.Direction.DIR.West:
		            animator.Play("WalkLeft");
		        break;

		        case URLK.Direction.DIR.Northeast:
		            animator.Play("WalkRight");
		        break;

		        case URLK.Direction.DIR.Northwest:
		            animator.Play("WalkLeft");
		        break;

		        case URLK.Direction.DIR.Southeast:
		            animator.Play("WalkRight");
		        break;

		        case URLK.Direction.DIR.Southwest:
		            animator.Play("WalkLeft");
		        break;
		    }
			
			// If we moved, get out.
			if (moved) break;
		}
    }
	
	/// <summary>
	/// Returns whether the invader may step into targetCell; attacking the player or hitting a
	/// decoration is a side effect of this check.
	/// </summary>
	private bool CanMoveTo(Cell targetCell)
	{
        // Attack the player, if it is in the cell
		if (Singleton<ProD.Manager>.Instance.playerController.CurrentAddress == targetCell.address)
		{
			var target = Singleton<ProD.Manager>.Instance.playerController.gameObject;

			// Damage PlayerController!
			MasterAudio.PlaySound("MonsterAttack");
            target.BroadcastMessage("OnAttack", SendMessageOptions.DontRequireReceiver);

			return false;
		}
		
        // Attack a character, if it is in the cell
		var go = Singleton<Materializer>.Instance.GetGameObjectAt(targetCell);
		if (go != null)
		{
			PlayerController playerController = null;
			playerController = go.GetComponent<PlayerController>();
			if (playerController)
			{
				// Damage PlayerController!
				MasterAudio.PlaySound("MonsterAttack");
				go.BroadcastMessage("OnAttack", SendMessageOptions.DontRequireReceiver);

                Door door = go.GetComponentInChildren<Door>();
				// A PlayerController object is attacked and blocks movement unless it holds an
				// open door.
				if (door == null) return false;
				if (!door.IsOpen) return false;
			}

            RL.Bumpable decoration = go.GetComponentInChildren<RL.Bumpable>();
			// A closed door or any other decoration blocks; an open door allows the move.
			if (decoration)
			{
                Door door = go.GetComponent<Door>();
                if (door == null)
                {
                    door = go.GetComponentInChildren<Door>();
                }

                if (door != null)
				{
					if (door.IsOpen)
					{
						return true;
					}
				}
				else
				{
					// Damage the Decoration?
					go.BroadcastMessage("OnHit", SendMessageOptions.DontRequireReceiver);
				}
				
				return false;
			}
		}
		
        // Move to this cell if possible
		if (targetCell != null)
		{
			// Only Path and Door cells can be walked on.
			if (targetCell.type == "Path" || targetCell.type == "Door")
			{
				return true;
			}
		}
		
		return false;
	}
}
