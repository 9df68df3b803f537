/*
 * Abstract component base; subclasses override the two empty hooks to receive start and diff
 * character properties.
 */
using UnityEngine;
using Net.Galreto.Warbots.Mission;

public abstract class BaseControl : MonoBehaviour
{

    public virtual void SetState(CharacterDiffProperty diffProperty)
    {
    }

    public virtual void SetStart(CharacterProperty startProperty)
    {
    }

}
