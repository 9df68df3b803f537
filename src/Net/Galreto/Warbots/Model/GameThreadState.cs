/*
 * Per-thread record: name, session count, terminated flag and Waits values.
 */
namespace Net.Galreto.Warbots.Model {
	public class GameThreadState {
		public string Name;
		public int SessionsCount;
		public bool Terminated;
		public long[] Waits;
	}
}
