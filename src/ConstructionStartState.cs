/*
 * Start state for a construction: the shared character fields plus a danger type and an Idx.
 * ConstructionStateTransformer fills Idx, but not Danger.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

public class ConstructionStartState : CharacterProperty
{
    private DangerType _danger;
    private int _idx;

    public DangerType Danger
    {
        get
        {
            return _danger;
        }
        set
        {
            _danger = value;
        }
    }
    public int Idx
    {
        get
        {
            return _idx;
        }
        set
        {
            _idx = value;
        }
    }
}
