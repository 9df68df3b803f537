/*
 * Holds one message's icon, text and custom time as plain public fields, with no behavior.
 */
using UnityEngine;
using Net.Galreto.Warbots;

using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

using Net.Galreto.Warbots.Logger;

namespace MessagesInGame{
		public class _MessageNira
		{
				public string Icon;
				public string Text;
				public int CustomTime;
		}
}
