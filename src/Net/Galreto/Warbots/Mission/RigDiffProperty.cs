/*
 * Holds the rig-specific fields of a state change, IsBuild and MiningOff, on top of the base
 * character change. Each setter raises a matching Dirty flag so readers can tell which fields a
 * message carried; nothing here clears those flags.
 */
namespace Net.Galreto.Warbots.Mission
{
    public class RigDiffProperty : CharacterDiffProperty
    {
        private int _isBuild;
        private int _miningOff;

        public bool DirtyIsBuild;
        public bool DirtyMiningOff;

        public int IsBuild
        {
            get { return _isBuild; }
            set
            {
                _isBuild = value;
                DirtyIsBuild = true;
            }
        }
        
        public int MiningOff
        {
            get { return _miningOff; }
            set
            {
                _miningOff = value;
                DirtyMiningOff = true;
            }
        }
    }
}
