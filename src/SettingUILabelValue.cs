/*
 * Every frame, in edit mode too, sets the text of each child UILabel, inactive ones included,
 * whose object name contains NameTemplate to 2.5K.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class SettingUILabelValue : MonoBehaviour
{
    public string NameTemplate = "Value";


    // Update is called once per frame
    void Update()
    {
        var labels = this.GetComponentsInChildren<UILabel>(true);
        foreach(var label in labels)
        {
            if(label.gameObject.name.Contains(NameTemplate))
            {
                label.text = "2.5K";
            }
        }
    }
}
