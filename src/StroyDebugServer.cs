/*
 * Listens on the loopback address for a single debugger connection, reads text from it as it
 * arrives and raises OnReceiveData. It raises OnDebuggerAttached when a client connects. Send
 * writes text back to the client. The events fire on the threads that complete the asynchronous
 * socket calls.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class StroyDebugServer
{
    private const int DEBUG_PORT = 10414;
    private const int BUFFER_SIZE = 8192; //문제가 생기면 늘려야한다.

    TcpListener server;
    TcpClient debuggerClient;
    NetworkStream stream;
    byte[] buffer = new byte[BUFFER_SIZE];

    public StroyDebugServer()
    {
    }

    public void Init()
    {
        // Loopback only, so only processes on the same machine can connect.
        server = new TcpListener(IPAddress.Loopback, DEBUG_PORT);
        server.Start();
        ArchLogger.DebugHighlight("ServerStart");
        server.BeginAcceptTcpClient(AcceptDebugClient, server);
    }

    void AcceptDebugClient(IAsyncResult iar)
    {
        ArchLogger.DebugHighlight("Accept Start");
        TcpListener listener = (TcpListener)iar.AsyncState;

        debuggerClient = listener.EndAcceptTcpClient(iar);
        stream = debuggerClient.GetStream();

        // The read loop starts before listeners are told about the client, and each Receive starts
        // the next read.
        stream.BeginRead(buffer, 0, BUFFER_SIZE, this.Receive, stream);

        DebuggerAttached();
    }

    void Receive(IAsyncResult iar)
    {
        var readLength = stream.EndRead(iar);
        // A zero-length read means the client closed, so the server drops it and waits for the
        // next one.
        if (readLength == 0)
        {
            Disconnect();
            server.BeginAcceptTcpClient(AcceptDebugClient, server);
            return;
        }

        // Each read is decoded on its own. Text longer than the buffer arrives over several
        // events, and a character split across reads decodes wrongly.
        String receive = Encoding.UTF8.GetString(buffer, 0, readLength);
        ReceiveData(receive);
        stream.BeginRead(buffer, 0, BUFFER_SIZE, this.Receive, stream);
    }

    public void Send(string data)
    {
        if (debuggerClient != null && debuggerClient.Connected && stream != null)
        {
            byte[] raw = Encoding.UTF8.GetBytes(data);
            stream.Write(raw, 0, raw.Length);
            stream.Flush();
        }
    }

    public void Disconnect()
    {
        if (debuggerClient != null && debuggerClient.Connected)
        {
            debuggerClient.Close();
            stream = null;
            debuggerClient = null;
        }
    }

    public void Release()
    {
        Disconnect();
        server.Stop();
        server = null;
    }

    public delegate void DebuggerAttachedHandler();
    public event DebuggerAttachedHandler OnDebuggerAttached;
    void DebuggerAttached()
    {
        // The handler is copied into a local first, so a subscriber removed between the check and
        // the call cannot cause a null invocation.
        DebuggerAttachedHandler eventCallback = OnDebuggerAttached;
        if (eventCallback != null)
        {
            eventCallback();
        }
    }

    public delegate void ReceiveDataHandler(string data);
    public event ReceiveDataHandler OnReceiveData;
    void ReceiveData(String data)
    {
        ReceiveDataHandler eventCallback = OnReceiveData;
        if (eventCallback != null)
        {
            eventCallback(data);
        }
    }
}
