/*
 * Menu action that moves the player to the transport reticle's address. It returns early when the
 * player has no address or the reticle is missing or invalid. Only when MoveToCell succeeds does
 * it charge the ability's power cost, pass a turn and play the transport sound.
 */
using URLK;
using ProD;
using UnityEngine;

namespace RL
{
    public class AbilityActionTransport : AbilityAction
    {
        private AbilityTransport    ability;
        private TransportReticle reticle;

        public AbilityActionTransport(Station station, Player player, TransportReticle reticle, AbilityTransport ability) : base(station, player)
        {
            this.ability = ability;
            this.reticle = reticle;
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        }

        public override string Description()
        {
            return "Transport yourself to a chosen destination";
        }

        public override void OnExecute()
        {
            PlayerController pc = Singleton<ProD.Manager>.Instance.playerController;

            if (pc.CurrentAddress == null || reticle == null || !reticle.Valid) return;
			Cell cell = pc.CurrentMap.GetCell(ability.reticleAddress.x, ability.reticleAddress.y);
            if (pc.MoveToCell(cell))
            {
                // Power is not clamped here. AbilityTransport marks the reticle invalid whenever
                // the cost reaches the station's power.
                station.Power -= ability.powerCost; // powerCost is computed in AbilityTransport;
                Singleton<TurnManager>.Instance.TakeTurn();
                MasterAudio.PlaySound("Transport");
            }
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool CanExecute()
        {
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
} // Namespace.
