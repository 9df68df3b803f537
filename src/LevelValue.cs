/*
 * Shows an integer level as a row of sprites. The first Value sprites get the Checked sprite and
 * the rest get NotChecked, after which the sibling UITable is asked to reposition. Because of
 * ExecuteInEditMode, ticking UpdateNow in the inspector applies DebugValue in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelValue : MonoBehaviour
{
    private const string NotChecked = "grade_00";
    private const string Checked = "grade_01";

    private int _value;

    public int DebugValue;
    public bool UpdateNow;
    public UISprite[] LevelSprites = new UISprite[5];

    public int Value
    {
        get
        {
            return _value;
        }

        set
        {
            _value = value;
            // Every assignment redraws the sprites, even when the value has not changed.
            UpdateSprites();
        }
    }

    public void Update()
    {
        if (UpdateNow)
        {
            // The flag is reset first, so DebugValue is applied once per tick of the flag.
            UpdateNow = false;
            Value = DebugValue;
        }
    }

    private void UpdateSprites()
    {
        // Zero marks every sprite NotChecked, the same as the loop would. Values above the array
        // length mark all sprites Checked, and negative values mark none.
        if (_value == 0)
        {
            foreach (UISprite sprite in LevelSprites)
            {
                sprite.spriteName = NotChecked;
                sprite.name = "B";
            }
        }
        else
        {
            for (int i = 0; i < LevelSprites.Length; i++)
            {
                UISprite sprite = LevelSprites[i];
                if (i < _value)
                {
                    sprite.spriteName = Checked;
                    // Each sprite's GameObject is renamed "A" when checked and "B" when not.
                    sprite.name = "A";
                }
                else
                {
                    sprite.spriteName = NotChecked;
                    sprite.name = "B";
                }
            }
        }
        
        // Needs a UITable on the same GameObject, or this line throws.
        gameObject.GetComponent<UITable>().repositionNow = true;
    }
}
