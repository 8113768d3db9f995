using UnityEngine;

namespace RL
{
    public class Bumpable : MonoBehaviour
    {
        //
        // Usually something we don't want to attack!
        //
        
        public string DecorationName = "Pipes";
    }
}
