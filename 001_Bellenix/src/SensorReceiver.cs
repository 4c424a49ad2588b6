using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// 센서가 보내는 TUIO 1.1 2Dcur (OSC 번들, UDP) 를 Port 에서 받는다.
/// alive 에 없는 세션은 지우고, set 으로 위치를 갱신한다. pos 는 TUIO 좌표(0..1, y 0 이 위).
/// 수신은 백그라운드 스레드, GetPoints 는 현재 터치의 복사본.
/// </summary>
public class SensorReceiver : IDisposable
{
    public struct Point
    {
        public int session;
        public Vector2 pos;
    }

    readonly UdpClient _udp;
    readonly Thread _thread;
    readonly bool _debugLog;
    readonly SortedDictionary<int, Vector2> _points = new SortedDictionary<int, Vector2>();
    volatile bool _running;
    HashSet<int> _frameAlive;
    readonly List<Point> _frameSet = new List<Point>();

    public int Port { get; private set; }
    public bool IsRunning { get { return _running; } }

    public SensorReceiver(int port, bool debugLog)
    {
        Port = port;
        _debugLog = debugLog;
        _udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
        _running = true;
        _thread = new Thread(ReceiveLoop) { IsBackground = true, Name = "SensorReceiver " + port };
        _thread.Start();
    }

    public void GetPoints(List<Point> into)
    {
        into.Clear();
        lock (_points)
            foreach (KeyValuePair<int, Vector2> kv in _points)
                into.Add(new Point { session = kv.Key, pos = kv.Value });
    }

    public void Dispose()
    {
        _running = false;
        _udp.Close();
        if (Thread.CurrentThread != _thread) _thread.Join(1000);
    }

    void ReceiveLoop()
    {
        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
        try
        {
            while (_running)
            {
                byte[] packet = _udp.Receive(ref from);
                if (!_running) break;
                try { ReadElement(packet, 0, packet.Length); }
                catch (ArgumentException e)
                {
                    if (_debugLog) Debug.LogWarning("[sensor] bad packet from " + from + " : " + e.Message);
                }
            }
        }
        catch (Exception e)
        {
            if (_running) Debug.LogError("[sensor] receive stopped : " + e.Message);
        }
        _running = false;
    }

    // OSC 번들(중첩 가능) 또는 메시지 하나.
    void ReadElement(byte[] b, int start, int end)
    {
        int p = start;
        string address = ReadString(b, ref p, end);
        if (address == "#bundle")
        {
            p += 8; // timetag
            while (p + 4 <= end)
            {
                int size = ReadInt(b, ref p, end);
                if (size < 0 || p + size > end) throw new ArgumentException("bad bundle element size " + size);
                ReadElement(b, p, p + size);
                p += size;
            }
            return;
        }
        if (address != "/tuio/2Dcur" || p >= end) return;

        string tags = ReadString(b, ref p, end);
        var args = new List<object>();
        for (int i = 1; i < tags.Length; i++)
        {
            if (tags[i] == 'i') args.Add(ReadInt(b, ref p, end));
            else if (tags[i] == 'f') args.Add(BitConverter.Int32BitsToSingle(ReadInt(b, ref p, end)));
            else if (tags[i] == 's') args.Add(ReadString(b, ref p, end));
            else break;
        }
        if (args.Count == 0) return;
        string command = args[0] as string;

        // alive 와 set 은 모아 두었다가 fseq 에서 한 프레임으로 반영한다.
        if (command == "alive")
        {
            _frameAlive = new HashSet<int>();
            for (int i = 1; i < args.Count; i++) if (args[i] is int) _frameAlive.Add((int)args[i]);
        }
        else if (command == "set" && args.Count >= 4 && args[1] is int && args[2] is float && args[3] is float)
            _frameSet.Add(new Point { session = (int)args[1], pos = new Vector2((float)args[2], (float)args[3]) });
        else if (command == "fseq")
        {
            lock (_points)
            {
                if (_frameAlive != null)
                {
                    var gone = new List<int>();
                    foreach (int s in _points.Keys) if (!_frameAlive.Contains(s)) gone.Add(s);
                    foreach (int s in gone) _points.Remove(s);
                }
                foreach (Point pt in _frameSet)
                    if (_frameAlive == null || _frameAlive.Contains(pt.session)) _points[pt.session] = pt.pos;
                if (_debugLog) Debug.Log("[sensor] fseq " + args[args.Count - 1] + " touches " + _points.Count);
            }
            _frameAlive = null;
            _frameSet.Clear();
        }
    }

    static string ReadString(byte[] b, ref int p, int end)
    {
        int z = p;
        while (z < end && b[z] != 0) z++;
        if (z >= end) throw new ArgumentException("unterminated OSC string");
        string s = Encoding.UTF8.GetString(b, p, z - p);
        p += ((z - p) / 4 + 1) * 4;
        return s;
    }

    static int ReadInt(byte[] b, ref int p, int end)
    {
        if (p + 4 > end) throw new ArgumentException("OSC data too short");
        int v = (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3];
        p += 4;
        return v;
    }
}
