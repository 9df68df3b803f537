/*
 * Static state shared across scenes. It holds the signed-in account, which character creation
 * fills in and a login or password change clears, plus server and client details.
 */
#region

using Net.Galreto.Warbots.Model;
using UnityEngine;

#endregion

namespace Net.Galreto.Warbots
{
    public static class PlayerContext
    {
        public static WarbotAccountDTO Account;

        public static long ServerTime;
        public static int ServerVersion;

        public static int CountShowWindow;

        public static bool IsDeveloper;

        public static int VersionClient;

        public static bool IsProductionServer = true;
    }
}
