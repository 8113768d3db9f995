namespace RL
{
    ///-Handles users interacting with the stations.
    ///-Turning power off and on, repairing and
    ///-eventualy other things.
    public abstract class UserAction
    {
        protected Station station;
        protected Player player;
        protected StationEquipment equipment;

        /// <summary>
        /// Holds the station, player and machine an action applies to.
        /// </summary>
        public UserAction(Station station, Player player, StationEquipment equipment)
        {
            this.player = player;
            this.station = station;
            this.equipment = equipment;
        }

        ///Returns the description of this action.
        public abstract string Description();

        ///Execute the action.
        public abstract void OnExecute();

        ///Returns whether it is possible to execute the action.
        public abstract bool IsValid();
    }
}
