/*
 * Sends command strings as ASCII-encoded UDP datagrams from one shared static client; a send
 * failure is swallowed and reported as 0 bytes sent.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

public sealed class UdpCommandSender
{
    private static UdpClient client = new UdpClient();
    public static int port = 50210;
    public static IPAddress address = IPAddress.Parse("127.0.0.1");
    /// <summary>
    /// Only this field is read when sending, so callers must rebuild it after changing address or
    /// port.
    /// </summary>
    public static IPEndPoint endPoint = new IPEndPoint(address, port);

    public static int SendCommand(string command)
    {

        int sent = 0;
        byte[] bytes = Encoding.ASCII.GetBytes(command);

        try
        {
            sent = client.Send(bytes, bytes.Length, endPoint);
        }
        catch { }
        return sent;
    }
}
