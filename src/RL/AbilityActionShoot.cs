/*
 * Menu action that fires along a line of sight from the player toward the AbilityShoot reticle
 * address. It walks the Bresenham path from its last entry back, and the first materialized prefab
 * it meets becomes the target. Invaders and station equipment get typed Shoot calls, and any other
 * object is shot as a plain GameObject. A landed shot charges the ability's power cost, clamps
 * power at zero, passes a turn and plays a sound. OnExecute and CanExecute both rely on the shared
 * TransportReticle's Valid flag.
 */
using System.Collections;
using System.Collections.Generic;
using URLK;
using ProD;
using UnityEngine;

namespace RL
{
    public class AbilityActionShoot : AbilityAction
    {
        private AbilityShoot    ability;
        private TransportReticle reticle;

        public AbilityActionShoot(Station station, Player player, TransportReticle reticle, AbilityShoot ability) : base(station, player)
        {
            this.ability = ability;
            this.reticle = reticle;
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        }

        public override string Description()
        {
            return "Shoot with your Blaster Rifle. Be careful though, the space station walls are fragile...";
        }

        public override void OnExecute()
        {
            PlayerController pc = Singleton<ProD.Manager>.Instance.playerController;
            // Returns early, with no cost and no turn, when the player has no address or the
            // reticle is missing or invalid.
            if (pc.CurrentAddress == null || reticle == null || !reticle.Valid) return;
			// Starts as the reticle's cell. It must be non-null and a shot must land for the cost
			// to be paid below.
			Cell cell = pc.CurrentMap.GetCell(ability.reticleAddress.x, ability.reticleAddress.y);
            bool wasShot = false;
            // The path is read with getLastPath only after isReachable succeeds against the
            // player's current field of view.
            BresenhamLOS BD = new BresenhamLOS();
            // Find path
			if (BD.isReachable(player.playerController.CurrentFov, player.playerController.CurrentAddress, ability.reticleAddress))
			{
                // Iterate and stop at first object.
                Queue<ProD.Address> path = BD.getLastPath();
                // Indexes the queue through a fresh ToArray on each step, from the last index down
                // to 0. For a path of 4 addresses, i runs 3, 2, 1, 0.
                for (int i = path.Count-1; i >= 0; i--)
    			{
                    ProD.Address currentAddress = path.ToArray()[i];
                    Cell prevCell = pc.CurrentMap.GetCell(currentAddress.x, currentAddress.y);

                    // Continue if cell is null, could be a problem with player sight/wall, but extremely rare.
                    if (prevCell == null)
                        continue;

                    // A wall becomes the hit cell and is passed over.
                    if (prevCell.type == "Wall")
                    {
                        cell = prevCell;
                        continue;
                    }

                    // An address with no materialized prefab leaves cell unchanged, and the walk
                    // goes on.
                    GameObject gameObject = Materializer.prefabsMap[currentAddress.x, currentAddress.y];
                    
                    // Hit a game object? Shoot it if possible.
                    if (gameObject != null)
                    {
                        // Test invader prefab.
                        Invader invader = gameObject.GetComponent<Invader>();
                        // Stays true unless an invader or station equipment is shot. If it is
                        // still true, the object is shot as a plain GameObject below.
                        bool stopCheck = true;

                        if (invader != null)
                        {
                            cell = prevCell;
                            invader.HitWithShot();
                            ability.Shoot(invader);
                            stopCheck = false;
                            wasShot = true;
                        }
                        else
                        {
                            // Falls back to child components, so a prefab whose Invader sits on a
                            // child object is hit too.
                            invader = gameObject.GetComponentInChildren<Invader>();

                            if (invader != null)
                            {
                                cell = prevCell;
                                invader.HitWithShot();
                                ability.Shoot(invader);
                                stopCheck = false;
                                wasShot = true;
                            }
                        }

                        // Doors and searchables only move the hit cell. They leave stopCheck true,
                        // so with nothing else on them they are shot as a plain GameObject.
                        Door door = gameObject.GetComponent<Door>();

                        if (door != null)
                        {
                            cell = prevCell;
                        }
                        else
                        {
                            door = gameObject.GetComponentInChildren<Door>();

                            if (door != null)
                            {
                                cell = prevCell;
                            }
                        }

                        Searchable searchable = gameObject.GetComponent<Searchable>();

                        if (searchable != null)
                        {
                            cell = prevCell;
                        }
                        else
                        {
                            searchable = gameObject.GetComponentInChildren<Searchable>();

                            if (searchable != null)
                            {
                                cell = prevCell;
                            }
                        }

                        // Checked independently of the invader test, so an object holding both
                        // components gets both Shoot calls.
                        StationEquipment stationEquipment = gameObject.GetComponent<StationEquipment>();

                        if (stationEquipment != null)
                        {
                            cell = prevCell;
                            ability.Shoot(stationEquipment);
                            stopCheck = false;
                            wasShot = true;
                        }
                        else
                        {
                            stationEquipment = gameObject.GetComponentInChildren<StationEquipment>();

                            if (stationEquipment != null)
                            {
                                cell = prevCell;
                                ability.Shoot(stationEquipment);
                                stopCheck = false;
                                wasShot = true;
                            }
                        }

                        if (stopCheck)
                        {
                            // Any other prefab on the path absorbs the shot and ends the walk.
                            ability.Shoot(gameObject);
                            wasShot = true;
                        }
                    }

                    // Break at the end
                    if (wasShot)
                        break;
                }
            }

            // When the target isn't reachable or the path holds no object, wasShot stays false.
            // Then nothing is charged and no turn passes, even if a wall was reached.
            if (cell != null && wasShot)
            {
                station.Power -= ability.powerCost; // powerCost is computed in AbilityShoot;
                // For example, 5 power minus a cost of 20 is clamped to 0 rather than left at -15.
                if (station.Power < 0)
                    station.Power = 0;
                Singleton<TurnManager>.Instance.TakeTurn();
                MasterAudio.PlaySound("Shoot");
            }
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool CanExecute()
        {
            // The error sound is only feedback; the return value is the same Valid flag either
            // way.
            if (!reticle.Valid)
            {
                MasterAudio.PlaySound("Error");
            }
            return reticle.Valid;
        }

        void OnTakeTurn()
        {
        }
    }
} // Namesapce.
