// Stand-in for UnityEngine's legacy Network and NetworkPlayer: the local player's address read from this machine's interfaces.
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
	public struct NetworkPlayer
	{
		public string ipAddress
		{
			get
			{
				foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
						continue;
					foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
					{
						if (address.Address.AddressFamily == AddressFamily.InterNetwork)
							return address.Address.ToString();
					}
				}
				return "127.0.0.1";
			}
		}
	}

	public class Network
	{
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(); }
		}
	}
}
