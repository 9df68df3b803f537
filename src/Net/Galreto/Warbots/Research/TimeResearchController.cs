/*
 * Splits a colon-separated days:hours:minutes:seconds string across four labels. Each field that
 * is exactly "0" shows "-"; any other field shows its value plus a localized unit.
 */
using System;
using Net.Galreto.Warbots.GameObjectFactory;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
	public class TimeResearchController : MonoBehaviour
	{
		public UILabel Days;
		public UILabel Hours;
		public UILabel Min;
		public UILabel Sec;


		public void Init(string time)
		{
			// Fewer than four fields makes the indexing throw; "1:0:5:0" shows days and minutes
			// with units and dashes elsewhere.
			var timeSplit = System.Text.RegularExpressions.Regex.Split(time, ":");
			Days.text = timeSplit[0] == "0" ? "-" : timeSplit[0] + Localization.Localize("time_d");
			Hours.text = timeSplit[1] == "0" ? "-" : timeSplit[1] + Localization.Localize("time_h");
			Min.text = timeSplit[2] == "0" ? "-" : timeSplit[2] + Localization.Localize("time_m");
			Sec.text = timeSplit[3] == "0" ? "-" : timeSplit[3] + Localization.Localize("time_s");
		}
	}
}
