using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// TUIO 1.1 2Dcur 를 OSC 번들(UDP)로 host:port 에 보낸다.
/// 번들 : /tuio/2Dcur source, alive ids..., set s x y X Y m (바뀐 커서), fseq n [, /mm/hover id x y].
/// 좌표는 TUIO 방향(y 0 이 위). 호버(누르지 않은 이동)는 hoverAsCursor 면 살아있는 커서로,
/// sendHover 면 /mm/hover 메시지로 보낸다.
/// </summary>
public class TuioPassthroughBackend : InputBackend
{
    class Cursor { public int session; public Vector2 pos, vel; public float accel; public double time; public bool changed; }

    readonly UdpClient _udp;
    readonly IPEndPoint _target;
    readonly bool _hoverAsCursor, _sendHover, _debugLog;
    readonly string _source;
    readonly Dictionary<int, Cursor> _cursors = new Dictionary<int, Cursor>();
    readonly List<KeyValuePair<int, Vector2>> _hovers = new List<KeyValuePair<int, Vector2>>();
    readonly Stopwatch _clock = Stopwatch.StartNew();
    bool _aliveChanged;
    int _nextSession;
    int _fseq;

    public TuioPassthroughBackend(string host, int port, bool hoverAsCursor, bool sendHover, bool debugLog)
    {
        IPAddress address = null;
        foreach (IPAddress a in Dns.GetHostAddresses(host))
            if (a.AddressFamily == AddressFamily.InterNetwork) { address = a; break; }
        if (address == null) throw new ArgumentException("no IPv4 address for " + host);
        _target = new IPEndPoint(address, port);
        _udp = new UdpClient(AddressFamily.InterNetwork);
        _hoverAsCursor = hoverAsCursor;
        _sendHover = sendHover;
        _debugLog = debugLog;
        _source = "passthrough@" + Dns.GetHostName();
    }

    public override void PointerDown(int id, Vector2 normalized)
    {
        Set(id, normalized);
    }

    public override void PointerMove(int id, Vector2 normalized, bool held)
    {
        if (held || _hoverAsCursor) Set(id, normalized);
        if (!held && _sendHover) _hovers.Add(new KeyValuePair<int, Vector2>(id, ToTuio(normalized)));
    }

    public override void PointerUp(int id, Vector2 normalized)
    {
        if (_cursors.Remove(id)) _aliveChanged = true;
    }

    public override void Tick()
    {
        bool changed = _aliveChanged;
        foreach (Cursor c in _cursors.Values) changed |= c.changed;
        if (!changed && _hovers.Count == 0) return;

        var elements = new List<byte[]>();
        elements.Add(Message("/tuio/2Dcur", "source", _source));
        var alive = new List<object> { "alive" };
        foreach (Cursor c in _cursors.Values) alive.Add(c.session);
        elements.Add(Message("/tuio/2Dcur", alive.ToArray()));
        foreach (Cursor c in _cursors.Values)
        {
            if (!c.changed) continue;
            elements.Add(Message("/tuio/2Dcur", "set", c.session, c.pos.x, c.pos.y, c.vel.x, c.vel.y, c.accel));
            c.changed = false;
        }
        elements.Add(Message("/tuio/2Dcur", "fseq", ++_fseq));
        foreach (KeyValuePair<int, Vector2> h in _hovers)
            elements.Add(Message("/mm/hover", h.Key, h.Value.x, h.Value.y));

        byte[] bundle = Bundle(elements);
        _udp.Send(bundle, bundle.Length, _target);
        if (_debugLog)
            Debug.Log("[tuio] fseq " + _fseq + " alive " + _cursors.Count + " hover " + _hovers.Count + " → " + _target);
        _hovers.Clear();
        _aliveChanged = false;
    }

    // 아직 보내지 않은 뗌(UP)까지 보낸 뒤 닫는다.
    public override void Dispose()
    {
        try { Tick(); }
        finally { _udp.Close(); }
    }

    void Set(int id, Vector2 normalized)
    {
        Vector2 pos = ToTuio(normalized);
        double now = _clock.Elapsed.TotalSeconds;
        Cursor c;
        if (!_cursors.TryGetValue(id, out c))
        {
            c = new Cursor { session = _nextSession++, pos = pos, time = now };
            _cursors[id] = c;
            _aliveChanged = true;
        }
        else
        {
            float dt = (float)(now - c.time);
            if (dt > 0f)
            {
                Vector2 vel = (pos - c.pos) / dt;
                c.accel = (vel.magnitude - c.vel.magnitude) / dt;
                c.vel = vel;
                c.time = now;
            }
            c.pos = pos;
        }
        c.changed = true;
    }

    static Vector2 ToTuio(Vector2 normalized)
    {
        return new Vector2(normalized.x, 1f - normalized.y);
    }

    // OSC : 문자열은 0 으로 끝나고 4 바이트 단위로 채운다, 숫자는 big-endian int32/float32.
    static byte[] Message(string address, params object[] args)
    {
        var tags = new StringBuilder(",");
        var data = new MemoryStream();
        foreach (object a in args)
        {
            if (a is int) { tags.Append('i'); WriteInt(data, (int)a); }
            else if (a is float) { tags.Append('f'); WriteInt(data, BitConverter.SingleToInt32Bits((float)a)); }
            else { tags.Append('s'); WriteString(data, (string)a); }
        }
        var m = new MemoryStream();
        WriteString(m, address);
        WriteString(m, tags.ToString());
        data.WriteTo(m);
        return m.ToArray();
    }

    static byte[] Bundle(List<byte[]> elements)
    {
        var b = new MemoryStream();
        WriteString(b, "#bundle");
        WriteInt(b, 0);
        WriteInt(b, 1); // timetag 1 = 즉시
        foreach (byte[] e in elements)
        {
            WriteInt(b, e.Length);
            b.Write(e, 0, e.Length);
        }
        return b.ToArray();
    }

    static void WriteString(MemoryStream s, string v)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(v);
        s.Write(bytes, 0, bytes.Length);
        int pad = 4 - bytes.Length % 4;
        for (int i = 0; i < pad; i++) s.WriteByte(0);
    }

    static void WriteInt(MemoryStream s, int v)
    {
        s.WriteByte((byte)(v >> 24));
        s.WriteByte((byte)(v >> 16));
        s.WriteByte((byte)(v >> 8));
        s.WriteByte((byte)v);
    }
}
