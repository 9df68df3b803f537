/*
 * Every frame, in edit mode too, gives each child UILabel, inactive ones included, whose object
 * name contains NameTemplate the configured LineWidth and LineCount.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class SettingUILabelLineWidth : MonoBehaviour
{

    public string NameTemplate = "Name";
    public int LineWidth = 415;
    public int LineCount = 1;
    // Update is called once per frame
    public void Update()
    {
        var labels = this.GetComponentsInChildren<UILabel>(true);
        foreach (var label in labels)
        {
            if (label.gameObject.name.Contains(NameTemplate))
            {
                label.lineWidth = LineWidth;
                label.maxLineCount = LineCount;
            }
        }
    }
}
