/*
 * Plain data holder for one game server: a name, a core count, a set of runtime and OS description
 * strings, a first-load flag and two long totals. GameServerInfoTransformer stores the fields in
 * this declared order at fixed offsets.
 */
using System;

namespace Net.Galreto.Warbots.Model {
	public class GameServerInfo {
		public string GameServerName;
		public int CpuCoresCount;
		public string JreName;
		public string JvmVersion;
		public string JvmVendor;
		public string JvmName;
		public string OsPatchLevel;
		public string Country;
		public string JreVersion;
		public string GraphicEnv;
		public string OsArch;
		public string OsName;
		public string SunJnuEncoding;
		public string PreferIPv4Stack;
		public string OsVersion;
		public string TimeZone;
		public string FileEncoding;
		public string UserName;
		public string UserLanguage;
		public string JavaVersion;
		public string JavaVendor;
		public string FileSeparator;
		public string SunDesktop;
		public bool FirstLoadConf;
		public long TotalReaded;
		public long TotalWrited;
	}
}
