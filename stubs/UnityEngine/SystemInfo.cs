// Stand-in for UnityEngine.SystemInfo and DeviceType: this machine's values, and a device id kept in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.DataFolder, "device-id");
				if (File.Exists(path))
					return File.ReadAllText(path).Trim();
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(path, id);
				return id;
			}
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}
}
