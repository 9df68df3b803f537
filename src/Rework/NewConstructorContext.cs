/*
 * Static hub shared by the constructor screen, holding the garage index, the current Warbot and
 * four event delegates. Each method only invokes its delegate if a handler is subscribed, so
 * publishers and listeners never reference each other. UpdateWarbot stores the warbot before
 * notifying, so handlers and later readers see the same value.
 */
using System;

using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

using UnityEngine;

namespace Rework {
    public class NewConstructorContext {
        public static int GarageIndex;
        public static Warbot Warbot;

        public static Action<Warbot> WarbotUpdated;
        public static Action NeedToUpdateWarbotEventHandlers;
        public static Action<TargetModule> TargetChangedEventHandlers;
        public static Action<String> ModuleSelectedEventHandlers;

        public static void UpdateWarbot(Warbot warbot) {
            Warbot = warbot;

            if (WarbotUpdated != null) {
                WarbotUpdated(Warbot);
            }
        }

        /// <summary>
        /// Both arguments are ignored; listeners only learn that a refresh is needed.
        /// </summary>
        public static void NeedToUpdateWarbot(Warbot warbot, WarbotInfo warbotInfo) {
            if (NeedToUpdateWarbotEventHandlers != null) {
                NeedToUpdateWarbotEventHandlers();
            }
        }

        public static void ChangeTarget(TargetModule target) {
            if (TargetChangedEventHandlers != null) {
                TargetChangedEventHandlers(target);
            }
        }

        public static void SelectModule(String moduleInstanceId) {
            if (ModuleSelectedEventHandlers != null) {
                ModuleSelectedEventHandlers(moduleInstanceId);
            }
        }

        /// <summary>
        /// Returns the game connection, or throws SystemException when it is not logged in.
        /// </summary>
        public static Connection GetConnection() {
            var gameConnection = Net.Galreto.Warbots.Context.ConnectionManager.GetConnection(Net.Galreto.Warbots.Server.ConnectionManager.ConnectionType.Game);

            if (!gameConnection.IsLogined) {
                throw new SystemException("not logined");
            }

            return gameConnection;
        }
    }
}
