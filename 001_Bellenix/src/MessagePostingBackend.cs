using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// 제목으로 찾은 창에 마우스 메시지를 PostMessage 로 보낸다 (user32).
/// 좌표는 그 창의 클라이언트 픽셀 (lParam = y << 16 | x, y 0 이 위).
/// 포인터가 여럿이어도 창의 마우스는 하나라서 모두 같은 메시지가 된다.
/// </summary>
public class MessagePostingBackend : InputBackend
{
    const uint WM_MOUSEMOVE = 0x0200;
    const uint WM_LBUTTONDOWN = 0x0201;
    const uint WM_LBUTTONUP = 0x0202;
    const int MK_LBUTTON = 0x0001;

    [StructLayout(LayoutKind.Sequential)]
    struct RECT { public int left, top, right, bottom; }

    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindWindowW")]
    static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll")]
    static extern bool GetClientRect(IntPtr hwnd, out RECT rect);

    [DllImport("user32.dll", EntryPoint = "PostMessageW")]
    static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

    struct Pending { public uint msg; public int wParam, lParam; }

    readonly string _title;
    readonly bool _debugLog;
    readonly IntPtr _hwnd;
    readonly List<Pending> _pending = new List<Pending>();

    public MessagePostingBackend(string windowTitle, bool debugLog)
    {
        _title = windowTitle;
        _debugLog = debugLog;
        _hwnd = FindWindow(null, windowTitle);
        if (_hwnd == IntPtr.Zero) throw new InvalidOperationException("window not found : '" + windowTitle + "'");
    }

    public override void PointerDown(int id, Vector2 normalized)
    {
        Queue(WM_LBUTTONDOWN, MK_LBUTTON, normalized);
    }

    public override void PointerMove(int id, Vector2 normalized, bool held)
    {
        Queue(WM_MOUSEMOVE, held ? MK_LBUTTON : 0, normalized);
    }

    public override void PointerUp(int id, Vector2 normalized)
    {
        Queue(WM_LBUTTONUP, 0, normalized);
    }

    public override void Tick()
    {
        foreach (Pending p in _pending)
        {
            bool ok = PostMessage(_hwnd, p.msg, (IntPtr)p.wParam, (IntPtr)p.lParam);
            if (_debugLog || !ok)
                Debug.Log("[postmessage] '" + _title + "' msg 0x" + p.msg.ToString("X4") + " x " + (p.lParam & 0xFFFF) + " y " + (p.lParam >> 16) + (ok ? "" : " failed"));
        }
        _pending.Clear();
    }

    // 아직 보내지 않은 메시지(마지막 뗌 등)를 보낸 뒤 끝낸다.
    public override void Dispose()
    {
        Tick();
    }

    void Queue(uint msg, int wParam, Vector2 normalized)
    {
        RECT r;
        if (!GetClientRect(_hwnd, out r))
        {
            Debug.LogWarning("[postmessage] window '" + _title + "' is gone");
            return;
        }
        int w = r.right - r.left, h = r.bottom - r.top;
        int x = Math.Max(0, Math.Min(w - 1, (int)(normalized.x * w)));
        int y = Math.Max(0, Math.Min(h - 1, (int)((1f - normalized.y) * h)));
        _pending.Add(new Pending { msg = msg, wParam = wParam, lParam = (y << 16) | (x & 0xFFFF) });
    }
}
