// Stand-in for the SharpConnect socket library: a TCP line connection whose events arrive on the engine's main thread.
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace SharpConnect
{
    public class Connector
    {
        public static event Action<string> onMes;
        public static event Action onDis;

        TcpClient client;
        NetworkStream stream;
        volatile bool open, closing;

        // GAME_SERVER, when set, replaces the host.
        public bool Connect(string host, int port)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server)) host = server;
            closing = false;
            try
            {
                client = new TcpClient();
                client.Connect(host, port);
                stream = client.GetStream();
            }
            catch (Exception e)
            {
                Engine.Log("connector: cannot connect to " + host + ":" + port + ": " + e.Message);
                client = null;
                return false;
            }
            open = true;
            new Thread(Read) { IsBackground = true }.Start();
            return true;
        }

        void Read()
        {
            byte[] buffer = new byte[8192];
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            Decoder decoder = Encoding.UTF8.GetDecoder();
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    string text = new string(chars, 0, decoder.GetChars(buffer, 0, n, chars, 0));
                    Engine.Post(() => { if (onMes != null) onMes(text); });
                }
            }
            catch (Exception) { }
            open = false;
            if (!closing) Engine.Post(() => { if (onDis != null) onDis(); });
        }

        public void SendData(string data)
        {
            if (!open) return;
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(data + "\n");
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e) { Engine.Log("connector: send failed: " + e.Message); }
        }

        public bool isConnected() { return open; }

        // Closes without raising onDis.
        public void Disconnect()
        {
            closing = true;
            open = false;
            if (client != null) client.Close();
        }
    }
}
