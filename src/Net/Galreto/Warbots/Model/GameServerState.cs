/*
 * Snapshot of one game server: its name, host, optional timestamp, info record and a set of thread
 * states.
 */
using System;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Model {
	public class GameServerState {
		public string GameServerName;
		public string Host;
		public DateTime? SnapshotTimestamp;
		public GameServerInfo ServerInfo;
		public HashSet<GameThreadState> GameThreadStates;
	}
}
