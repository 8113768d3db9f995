/*
 * Keeps the global turn counter and two listener lists. TakeTurn advances the count, then fires
 * OnTakeTurn, where equipment acts, followed by OnPostTurn. The count returns to 0 when the GUI
 * signals an early game start.
 */
using UnityEngine;

namespace RL
{
    public class TurnManager : Singleton<TurnManager>
    {
        public delegate void OnTakeTurnDelegate();

        public OnTakeTurnDelegate OnTakeTurn;

        public OnTakeTurnDelegate OnPostTurn;

        private long _turn = 0;

        public long turn {
            get {
                return _turn;
            }
        }

        public void TakeTurn()
        {
            // Incremented before listeners run, so they all read the new turn number.
            _turn++;

            if(OnTakeTurn != null)
                OnTakeTurn();
            
            if(OnPostTurn != null)
                OnPostTurn();
        }

        private void Start()
        {
            Singleton<GUIManager>.Instance.OnEarlyStartGame += OnEarlyStartGame;
        }

        public void OnEarlyStartGame()
        {
            _turn = 0;
        }

        /// <summary>
        /// Afterwards the TurnUI handler is the only OnTakeTurn listener until others subscribe
        /// again.
        /// </summary>
        public void ClearListeners()
        {
            OnTakeTurn = null;
            OnPostTurn = null;
            OnTakeTurn += Singleton<GUIManager>.Instance.TurnUI.OnTakeTurn;
        }
    }
}
