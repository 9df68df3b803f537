using System.Text;

using Net.Galreto.Warbots.Model;

using UnityEngine;

namespace Rework {
    /// <summary>
    /// The guns panel of the reworked constructor: one line per fix point that the robot's hands
    /// offer, with the gun installed there or "-". It is redrawn whenever it is shown.
    /// </summary>
    public class GunsInstallationPanelController : MonoBehaviour {
        public UILabel PointsLabel;

        public void OnEnable() {
            Show(NewConstructorContext.Warbot);
        }

        public void Show(Warbot warbot) {
            if (warbot == null) {
                return;
            }
            string points = (warbot.RightHandModuleInstance != null ? warbot.RightHandModuleInstance.RightFixPositions : "")
                + (warbot.LeftHandModuleInstance != null ? warbot.LeftHandModuleInstance.LeftFixPositions : "");
            var text = new StringBuilder();
            foreach (char point in points.ToUpper()) {
                var field = typeof(Warbot).GetField("Gun" + point);
                var gun = field != null ? (GunModuleInstance)field.GetValue(warbot) : null;
                text.Append(point).Append(": ").Append(gun != null ? gun.ModuleId : "-").Append('\n');
            }
            PointsLabel.text = text.ToString().TrimEnd('\n');
        }
    }
}
