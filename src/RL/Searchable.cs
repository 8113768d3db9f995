/*
 * Object the player can search once by bumping it. At Start it rolls whether it holds a repair kit
 * and a blaster rifle, each against its clamped percent chance. Each roll happens only while the
 * Materializer's global count for that item is under its maximum, so objects that start earlier
 * get the rolls. OnBump does nothing while HostIsAlive and logs a repeat message after the first
 * search. Otherwise it hands each held item to the player and passes a turn.
 */
using UnityEngine;

namespace RL
{
    public class Searchable : MonoBehaviour
    {
        public string Name;
        public string SearchMessage;
        public string PastSearchMessage;
        public bool HostIsAlive = false;
        public int findRepairKitChance = 25;
        public int findBlasterRifleChance = 25;

        private bool searched = false;
        private bool holdsRepairKit = false;
        private bool holdsBlasterRifle = false;
        public ProD.Address address;

        private void Start()
        {
            // Clamping keeps the threshold 100 - chance within 0..100. A chance of 0 can never
            // hit, and 100 always hits.
            findRepairKitChance = Mathf.Clamp(findRepairKitChance, 0, 100);
            findBlasterRifleChance = Mathf.Clamp(findBlasterRifleChance, 0, 100);

            if (Singleton<Materializer>.Instance.numRepairKits < Singleton<Materializer>.Instance.maxRepairKits)
            {
                // Range(0,100) returns 0..99, so a roll must reach 100 - chance. With chance 25
                // that means 75..99, which is 25 of 100 outcomes. The counter only rises on a hit.
                if (UnityEngine.Random.Range(0, 100) >= (100 - findRepairKitChance))
                {
                    holdsRepairKit = true;
                    Singleton<Materializer>.Instance.numRepairKits++;
                }
            }

            if (Singleton<Materializer>.Instance.numBlasterRifles < Singleton<Materializer>.Instance.maxBlasterRifles)
            {
                if (UnityEngine.Random.Range(0, 100) >= (100 - findBlasterRifleChance))
                {
                    holdsBlasterRifle = true;
                    Singleton<Materializer>.Instance.numBlasterRifles++;
                }
            }
        }

        public void OnBump()
        {
            if (HostIsAlive)
                return;

            if (searched)
            {
                Singleton<LogUI>.Instance.log("I have already " + PastSearchMessage + " this " + Name.ToLower() + ".");
            }
            else
            {
                // Marked as searched before the loot is handed out, so a later bump only logs the
                // repeat message.
                searched = true;

                if (holdsRepairKit)
                {
                    Singleton<LogUI>.Instance.log("I " + SearchMessage + " the " + Name.ToLower() + ". Wait, there's a [00FF00]repair kit[FFFFFF] here!");
                    Singleton<ProD.Manager>.Instance.playerController.PickupItem("RepairKit", address);
                    // Needed because picking up an item doesn't pass a turn.
                    Singleton<TurnManager>.Instance.TakeTurn();
                }

                // Both items can come from one search. Each passes its own turn, so two turns
                // pass.
                if (holdsBlasterRifle)
                {
                    Singleton<LogUI>.Instance.log("I " + SearchMessage + " the " + Name.ToLower() + ". Wow, there's a [FF0000]blaster rifle[FFFFFF] here!");
                    Singleton<ProD.Manager>.Instance.playerController.PickupItem("BlasterRifle", address);
                    // Needed because picking up an item doesn't pass a turn.
                    Singleton<TurnManager>.Instance.TakeTurn();
                }

                // Only the empty search logs the nothing-found message and passes a single turn.
                if (!holdsRepairKit && !holdsBlasterRifle)
                {
                    Singleton<LogUI>.Instance.log("I " + SearchMessage + " the " + Name.ToLower() + ", but there's nothing useful to be found.");
                    Singleton<TurnManager>.Instance.TakeTurn();
                }
            }
        }
    }
} // Namespace.
