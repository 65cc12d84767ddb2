using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

public enum ADDRESSFAM
{
    IPv4,
    IPv6
}

public class IPMgr
{
    /// <summary>
    /// First address of the family on an interface that is up, skipping loopback interfaces.
    /// Falls back to the loopback address of the family. Reads local data only.
    /// </summary>
    public static string GetIP(ADDRESSFAM Addfam)
    {
        AddressFamily family = Addfam == ADDRESSFAM.IPv4 ? AddressFamily.InterNetwork : AddressFamily.InterNetworkV6;
        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (item.NetworkInterfaceType == NetworkInterfaceType.Loopback || item.OperationalStatus != OperationalStatus.Up)
            {
                continue;
            }
            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
                if (ip.Address.AddressFamily == family)
                {
                    return ip.Address.ToString();
                }
            }
        }

        return Addfam == ADDRESSFAM.IPv4 ? IPAddress.Loopback.ToString() : IPAddress.IPv6Loopback.ToString();
    }
}
