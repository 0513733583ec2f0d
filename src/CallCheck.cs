/*
 * Sends numbered text lines over UDP for call tracing. Start connects a shared static client, and
 * the static Send overloads format a message with a running counter and transmit it. Until Start
 * succeeds the client is null and Send does nothing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class CallCheck : MonoBehaviour
{
    private static uint index = 0;
    private static UdpClient client = null;
    // Where the log goes; a scene may point it elsewhere (the debug scenes here set 127.0.0.1).
    [SerializeField] private string _address = "172.28.43.255";
    // Use this for initialization
    void Start()
    {
        try
        {
            // Turns off Update and OnGUI for this component, while the connection setup below
            // still runs.
            this.enabled = false;
            // The resolved address is only logged; Connect uses the configured string.
            IPAddress ip = Dns.GetHostEntry(_address).AddressList[0];
            Debug.Log(ip.ToString());
            client = new UdpClient();
            client.Connect(_address, 36353);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
    }

    private static void Send_(byte[] data)
    {
        // The counter starts at zero and goes up after each call, so the first message is counted
        // but not sent.
        if (index > 0)
        {
            client.Send(data, data.Length);
        }
    }

    public static void Send(string str)
    {
        if (client != null)
        {
            var data = Encoding.UTF8.GetBytes(string.Format("[{0}] ", index) + str);
            Send_(data);
            index++;
        }
    }

    public static void Send(System.Reflection.MethodBase methodBase)
    {
        if (client != null)
        {
            var data = Encoding.UTF8.GetBytes(string.Format("[{0}]  {1}.{2}.{3}(...)", index, methodBase.ReflectedType.Namespace, methodBase.ReflectedType.FullName, methodBase.Name));
            Send_(data);
            index++;
        }
    }

    void OnApplicationQuit()
    {
        if (client != null)
        {
            client.Close();
        }
    }
}
