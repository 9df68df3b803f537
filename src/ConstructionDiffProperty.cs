/*
 * Adds nothing to CharacterDiffProperty beyond a type of its own for construction diffs.
 */
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

public class ConstructionDiffProperty : CharacterDiffProperty
{
}
