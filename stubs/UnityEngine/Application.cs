// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage: an Android device whose data folder comes from ENGINE_DATA_PATH.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			targetFrameRate = -1;
		}

		internal static string DataFolder
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("ENGINE_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "engine-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string persistentDataPath
		{
			get { return DataFolder; }
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(DataFolder, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isMobilePlatform
		{
			get { return true; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only these languages are mapped here; any other UI culture reads as English.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return CultureInfo.CurrentUICulture.Name.Contains("Hant") || CultureInfo.CurrentUICulture.Name.EndsWith("TW") || CultureInfo.CurrentUICulture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "id": return SystemLanguage.Indonesian;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "th": return SystemLanguage.Thai;
					case "vi": return SystemLanguage.Vietnamese;
					default: return SystemLanguage.English;
				}
			}
		}

		/// <summary>
		/// The URL is only written to standard output here, where Unity hands it to the device to
		/// open.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("Application.OpenURL: " + url);
		}

		/// <summary>
		/// This stub only raises a flag on Engine, whereas Unity closes the running player.
		/// </summary>
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Thai = 36,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}
}
