/*
 * Holds process-wide static settings and state: social network, connection and disconnection
 * managers, language, texture and tutorial flags, and the service object that carries shared
 * components. GetLanguage and GetCurrentPlatformName turn Unity's system language and platform
 * into lowercase strings, and the CurrentTutorial setter saves tutorial state whenever the step
 * changes.
 */
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using System;

namespace Net.Galreto.Warbots
{
	public static class Context
	{
		public static SocialNetwok SocialNetwok = global::SocialNetwok.Odnoklassniki;
		public static ISocialNetworkController SocialNetworkController = null;
		public static ConnectionManager ConnectionManager = null;
		public static DisconnectionManager DisconnectionManager = null;
		public static SmartFoxConnectionSettings DefaultConnectionSettings = null;
		public static IPToConnections StartingHost = IPToConnections.localhost;
		
		
		/// <summary>
		/// Shared scene object whose TutorialController and DailyBonusManager components other
		/// screens fetch through GetComponent.
		/// </summary>
		public static UnityEngine.GameObject ServiceGO = null;
		public static SupportLanguage Language;
		public static SupportLanguage StartLanguage = SupportLanguage.Auto;
		public static bool IsHighTexture = true;
		public static bool IsOptimization = true;
		public static string GetLanguage()
		{
			// With Auto, the system language name is lowercased, for example "english"; otherwise
			// the Language field is used, not StartLanguage.
			if(StartLanguage == SupportLanguage.Auto)
			{
				Log.Info("support lang = auto");
				Log.Info("syslang = "+UnityEngine.Application.systemLanguage.ToString().ToLower());
				return UnityEngine.Application.systemLanguage.ToString().ToLower();
			}
			
			Log.Info("support lang = "+Language.ToString().ToLower());
			return Language.ToString().ToLower();	
		}
		
		public static UnityEngine.GameObject TestObject;
		
		public static bool DownloadingFile = false;
		public static bool IsLoadingFile = false;
		
		public static bool IsActiveTutorial = false;
		public static bool IsShowRegistryWindow = false;
		public static TutorialSteps StepToTutorial;
		
		public static string StoreProduct = "CASH";

		public static string GetCurrentPlatformName ()
		{
			switch (UnityEngine.Application.platform) {
				case UnityEngine.RuntimePlatform.Android:
				return "android";
				case UnityEngine.RuntimePlatform.IPhonePlayer:
				return "ios";
				case UnityEngine.RuntimePlatform.WP8Player:
				return "winphone8";
				case UnityEngine.RuntimePlatform.OSXEditor:
				return "osxeditor";
				case UnityEngine.RuntimePlatform.WindowsEditor:
				return "wineditor";
				case UnityEngine.RuntimePlatform.WindowsPlayer:
				return "winplayer";
				// Any platform not listed maps to "unknown".
				default:
				return "unknown";
			};
		}
		
		private static TutorialController.eTutorial _tutorial;
		public static TutorialController.eTutorial CurrentTutorial {
		get { return _tutorial; }
			set {
				_tutorial = value;
				// Saving is skipped when ServiceGO is missing or has no TutorialController, and
				// the step still changes in memory.
				if( Net.Galreto.Warbots.Context.ServiceGO!=null &&  Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>()!=null)
					Net.Galreto.Warbots.Context.ServiceGO.GetComponent<TutorialController>().SaveStateTutorial();
			}
		}
	}
}
