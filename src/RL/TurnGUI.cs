/*
 * Shows the turn counter in a UILabel, falling back to a label on the same object when none is
 * assigned, and refreshes it on every turn event.
 */
using UnityEngine;

namespace RL
{
	public class TurnGUI : MonoBehaviour
	{	
		#region Fields
		
		[SerializeField]
		private UILabel turn;	
		
		#endregion
		
		#region Methods
		
		void Awake()
		{
			if (turn == null)
			{
				turn = GetComponent<UILabel>();
			}
		
			Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
		}
		
		public void OnTakeTurn()
		{
			if (turn != null)
			{
				turn.text = Singleton<TurnManager>.Instance.turn.ToString();
			}
		}
		
		#endregion
	}
}
