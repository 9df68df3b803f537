/*
 * Sliced sprite that reports Tiled as its type, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
    public override Type type { get { return Type.Tiled; } }
}
