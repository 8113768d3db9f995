/*
 * Transport ability toggled with W. Activating it disables player input, spawns a reticle at the
 * player's cell and opens a menu with a transport action and an exit action, both bound to this
 * ability. While it is active, Update moves the reticle one cell per direction key and tracks the
 * target in reticleAddress. After each move it recomputes whether the target is valid and what
 * powerCost it takes. Escape, the exit action or any turn passing deactivates the ability, which
 * closes the menu, restores input and destroys the reticle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProD;
using URLK;

using RL;

namespace RL
{
    public class AbilityTransport : Ability
    {
        [SerializeField]
        private TransportReticle transportReticlePrefab;
        private TransportReticle reticle;
        /// <summary>
        /// Map address the reticle points at. AbilityActionTransport reads it when executing.
        /// </summary>
        public ProD.Address reticleAddress;

        public override void OnActivated()
        {
            activated = true;
            Singleton<GUIManager>.Instance.IsAbilityMenuActive = true;
            // With input off, direction keys drive the reticle instead of the player. Update only
            // moves the reticle while InputActive is false.
            player.playerController.InputActive = false;
            var address = player.playerController.CurrentAddress;
            reticle = Instantiate(transportReticlePrefab) as TransportReticle;
            reticle.transform.parent = player.transform;
            reticle.transform.position = Vector3.zero;
            reticle.transform.localScale = Vector3.one;
            reticle.transform.localPosition = Vector3.zero;
            // After parenting to the player, the reticle is placed at world (x, 0, y) of the
            // player's address, so map y maps to world z.
            reticle.transform.position = new Vector3(address.x, 0f, address.y);
            reticleAddress = address;
            List<AbilityAction> list = new List<AbilityAction>();
            
            list.Add(new AbilityActionTransport(station, player, reticle, this));
            list.Add(new AbilityActionExit(station, player, this));
            
            Singleton<GUIManager>.Instance.ScuAbilitiesUi.StartDialog(station, this, list);         
            // Because of this subscription, the next turn, for example the one a transport passes,
            // closes the menu through OnDeactivated.
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            MasterAudio.PlaySound("EquipmentBump");
        }

        public override void OnDeactivated()
        {
            activated = false;
            Singleton<GUIManager>.Instance.IsAbilityMenuActive = false;
            // Unsubscribes so later turns don't call OnDeactivated again.
            Singleton<TurnManager>.Instance.OnTakeTurn -= OnTakeTurn;
            Singleton<GUIManager>.Instance.ScuAbilitiesUi.EndDialog();
            player.playerController.InputActive = true;
            if (reticle != null)
            {
                // Nulling the field makes Update stop at its reticle check.
                DestroyImmediate(reticle.gameObject);
                reticle = null;
            }
        }

        void OnTakeTurn()
        {
            OnDeactivated();
        }
        
		void Update ()
		{
		    // W toggles the ability; Escape only closes it when active.
		    if (Input.GetKeyDown(KeyCode.W))
            {
                if (!activated)
                {
                    OnActivated();
                }
                else
                {
                    OnDeactivated();
                }
            }
            else if (activated && Input.GetKeyDown(KeyCode.Escape))
		    {
		        OnDeactivated();
            }

		    // Direction handling runs only while the menu holds input and a reticle exists.
		    if (player.playerController == null || player.playerController.InputActive || reticle == null)
                return;

            bool updatePosition = false;

		    // At most one direction is applied per frame, in this order. The translate and the
		    // address differ in y sign: north translates by -1 on y but adds 1 to address y, so
		    // (4,4) becomes (4,5).
		    if (player.playerController.TestInputNorth(PlayerController.InputKeyState.DOWN))
		    {
                reticle.transform.Translate(0f, -1f, 0f);
                reticleAddress = new Address(reticleAddress.x, reticleAddress.y+1);
                updatePosition = true;
            }
            else if (player.playerController.TestInputSouth(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(0f, 1f, 0f);
                reticleAddress = new Address(reticleAddress.x, reticleAddress.y - 1);
                updatePosition = true;
            }
            else if (player.playerController.TestInputWest(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(-1f, 0f, 0f);
                reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y);
                updatePosition = true;
            }
            else if (player.playerController.TestInputEast(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(1f, 0f, 0f);
                reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y);
                updatePosition = true;
            }
            else if (player.playerController.TestInputNorthEast(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(1f, -1f, 0f);
                reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y+1);
                updatePosition = true;
            }
            else if (player.playerController.TestInputSouthEast(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(1f, 1f, 0f);
                reticleAddress = new Address(reticleAddress.x + 1, reticleAddress.y - 1);
                updatePosition = true;
            }
            else if (player.playerController.TestInputNorthWest(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(-1f, -1f, 0f);
                reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y + 1);
                updatePosition = true;
            }
            else if (player.playerController.TestInputSouthWest(PlayerController.InputKeyState.DOWN))
            {
                reticle.transform.Translate(-1f, 1f, 0f);
                reticleAddress = new Address(reticleAddress.x - 1, reticleAddress.y - 1);
                updatePosition = true;
            }

            // Without a move this frame, the previous validity and powerCost stand.
            if (!updatePosition)
                return;

            // Can't transport to same cell
            if (player.playerController.CurrentAddress == reticleAddress)
            {
                reticle.setInvalid();
                // Every invalid outcome also zeroes powerCost.
                powerCost = 0;
                return;
            }

            // GetCell can return null off the map, which falls into the invalid else branch below.
            ProD.Cell cell = player.playerController.CurrentMap.GetCell(reticleAddress.x, reticleAddress.y);

            // Can't transport to cell we haven't memorized, nor off the map
            if (cell != null && cell.type == "Path")
            {
                if (!cell.memorized)
                {
                    reticle.setInvalid();
                    powerCost = 0;
                    return;
                }
            }
            else
            {
                reticle.setInvalid();
                powerCost = 0;
                return;
            }

            GameObject prefab = Singleton<Materializer>.Instance.GetGameObjectAt(cell);

            bool tileIsInvalid = false;

            if (prefab != null)
            {
                // Any Bumpable on the object or its children blocks the target. Other prefabs are
                // treated like empty cells.
                Component bumpable = prefab.GetComponentInChildren<Bumpable>();

                if (bumpable != null)
                {
                    reticle.setInvalid();
                    powerCost = 0;
                    return;
                }
                else
                {
                    Address currentAddress = player.playerController.CurrentAddress;
                    float distance = Vector2.Distance(new Vector2(currentAddress.x, currentAddress.y), new Vector2(reticleAddress.x, reticleAddress.y));
                    int distanceInt = Convert.ToInt32(Mathf.Abs(distance));
                    // The distance is rounded to an int, then multiplied by its rounded natural
                    // log and by 10. For d = 5, ln 5 ≈ 1.61 rounds to 2, giving 5*2*10 = 100. For
                    // a neighbour, orthogonal or diagonal, d rounds to 1 and ln 1 = 0, so the
                    // result is 0 and the target is invalid below.
                    distanceInt = distanceInt * Convert.ToInt32(Mathf.Clamp(Mathf.Log(distanceInt), int.MinValue, int.MaxValue)) * 10;

                    if (distanceInt <= 0)
                    {
                        reticle.setInvalid();
                        powerCost = 0;
                        tileIsInvalid = true;
                    }

                    // Also invalid when this scaled distance would leave zero or less power.
                    if (station.Power - distanceInt <= 0)
                    {
                        reticle.setInvalid();
                        powerCost = 0;
                        tileIsInvalid = true;
                    }

                    if (tileIsInvalid)
                        return;
                }
            }
            else
            {
                Address currentAddress = player.playerController.CurrentAddress;
                float distance = Vector2.Distance(new Vector2(currentAddress.x, currentAddress.y), new Vector2(reticleAddress.x, reticleAddress.y));
                int distanceInt = Convert.ToInt32(Mathf.Abs(distance));
                // Same distance rule as in the object branch above.
                distanceInt = distanceInt * Convert.ToInt32(Mathf.Clamp(Mathf.Log(distanceInt), int.MinValue, int.MaxValue)) * 10;

                if (distanceInt <= 0)
                {
                    reticle.setInvalid();
                    powerCost = 0;
                    tileIsInvalid = true;
                }

                if (station.Power - distanceInt <= 0)
                {
                    reticle.setInvalid();
                    powerCost = 0;
                    tileIsInvalid = true;
                }

                if (tileIsInvalid)
                    return;
            }

            reticle.setValid();
            Address currentAddress2 = player.playerController.CurrentAddress;
            float distance2 = Vector2.Distance(new Vector2(currentAddress2.x, currentAddress2.y), new Vector2(reticleAddress.x, reticleAddress.y));
            int distanceInt2 = Convert.ToInt32(Mathf.Abs(distance2));
            distanceInt2 = distanceInt2 * Convert.ToInt32(Mathf.Clamp(Mathf.Log(distanceInt2), int.MinValue, int.MaxValue)) * 10;
            // The charged cost subtracts 20 and scales by 10 again. For d = 5 it is (100 - 20) *
            // 10 = 800. For d = 2 and 3 the scaled values are 20 and 30, giving costs of 0 and
            // 100.
            powerCost = Mathf.Clamp(distanceInt2 - 20, 0, int.MaxValue) * 10;

            // Don't allow if you will go into the negatives with power;
            if (powerCost >= station.Power)
            {
                // A cost equal to power also invalidates the target; powerCost keeps its computed
                // value in this case.
                reticle.setInvalid();
            }
		}
	}
} // Namespace.
