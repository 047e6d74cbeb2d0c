/*
 * Answers SMTP commands with fixed replies on a loopback port chosen by the system, and queues
 * each DATA body for tests to read from Messages. The constructor starts listening and fires the
 * accept loop. Each connection is served on its own task. Dispose stops the listener, which ends
 * the loop.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PribeVik.Tests;

/// <summary>
/// A minimal SMTP server on loopback that keeps every message it receives.
/// </summary>
public class SmtpSink : IDisposable
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    public ConcurrentQueue<string> Messages { get; } = new();
    /// <summary>
    /// The listener binds port 0, so the system picks a free port; read Port after construction.
    /// </summary>
    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public SmtpSink()
    {
        _listener.Start();
        _ = AcceptAsync();
    }

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            // Accept throws once the listener is stopped, and that ends the loop.
            try { client = await _listener.AcceptTcpClientAsync(); } catch { return; }
            _ = ServeAsync(client);
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using var _ = client;
        using var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
        await using var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
        await writer.WriteLineAsync("220 sink");
        string line;
        while ((line = await reader.ReadLineAsync()) != null)
        {
            var command = line.Split(' ')[0].ToUpperInvariant();
            if (command == "DATA")
            {
                await writer.WriteLineAsync("354 go on");
                var message = new StringBuilder();
                // Collects body lines until a lone dot. The 250 below then acknowledges the
                // finished message.
                while ((line = await reader.ReadLineAsync()) != null && line != ".")
                    message.AppendLine(line);
                Messages.Enqueue(message.ToString());
            }
            else if (command == "QUIT")
            {
                await writer.WriteLineAsync("221 bye");
                return;
            }
            // Every other command, such as HELO, MAIL or RCPT, gets 250.
            await writer.WriteLineAsync("250 ok");
        }
    }

    public void Dispose() => _listener.Stop();
}
