/*
 * Carries a rig's initial state: its type name and whether it is built and whether mining is off,
 * added to the shared character fields.
 */
namespace Net.Galreto.Warbots.Mission
{
    public class RigStartState : CharacterProperty
    {
        private string _rigType;
        private bool _isBuild;
        private bool _miningOff;

        public string RigType
        {
            get { return _rigType; }
            set { _rigType = value; }
        }

        public bool IsBuild
        {
            get { return _isBuild; }
            set { _isBuild = value; }
        }

        public bool MiningOff
        {
            get { return _miningOff; }
            set { _miningOff = value; }
        }
    }
}
