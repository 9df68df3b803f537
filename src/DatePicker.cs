/*
 * Combines three value pickers into a nullable date. Reading builds a DateTime from the day, month
 * and year pickers; writing pushes a date's parts back into them.
 */
using System;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class DatePicker : MonoBehaviour {
    public WBValuePicker DayPicker = null;
    public WBValuePicker MonthPicker = null;
    public WBValuePicker YearPicker = null;

    public void Start() {
        // All three pickers are required; if any is missing, Start throws.
        if (DayPicker == null || MonthPicker == null || YearPicker == null) throw new Exception("check all pickers defined");
    }

    public DateTime? GetValue() {
        int day = DayPicker.Get();
        int month = MonthPicker.Get();
        int year = YearPicker.Get();
        Log.Debug("Get d = '{0}', m = '{1}', y = '{2}'", day, month, year);
        // Impossible combinations such as 31 February make the DateTime constructor throw, and
        // that case is returned as null.
        try {
            var dt = new DateTime(year, month, day);
            return (DateTime?) dt;
        } catch (ArgumentOutOfRangeException) {
            return null;
        }
    }

    public void SetValue(DateTime? val) {
            if (val.HasValue) {
                Log.Debug("setting date picker value");
                DayPicker.Set(val.Value.Day);
                MonthPicker.Set(val.Value.Month);
                YearPicker.Set(val.Value.Year);
            } else {
                Log.Debug("value not defined");
            }
    }
}
