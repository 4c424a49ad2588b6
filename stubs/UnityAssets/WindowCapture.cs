// Stand-in for the window/desktop capture components (ContainerElement: one window, ButtonElement: one desktop,
// MeshElement: the window list). The desktop is the host: a host or test adds windows to the MeshElement
// (stand-in only: AddWindow, RemoveWindow); the desktops are the engine's displays. A running capture gives a
// blank texture of the window's or desktop's size; none when stopped or when the window or desktop is gone.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CapturedWindow
{
    public int id;
    public IntPtr Handle;
    public string title;
    public int width, height;
}

public class MeshElement : MonoBehaviour
{
    public static MeshElement instance;

    // What is on the desktop now, and the list as last refreshed (what the lookups search).
    readonly List<CapturedWindow> desktopWindows = new List<CapturedWindow>();
    List<CapturedWindow> windows = new List<CapturedWindow>();
    int lastId;

    void Awake()
    {
        instance = this;
    }

    public CapturedWindow AddWindow(string title, int width, int height)
    {
        lastId++;
        CapturedWindow w = new CapturedWindow { id = lastId, Handle = new IntPtr(0x10000 + lastId * 4), title = title, width = width, height = height };
        desktopWindows.Add(w);
        return w;
    }

    public void RemoveWindow(int id)
    {
        desktopWindows.RemoveAll(w => w.id == id);
    }

    public void OnRefreshWindowList()
    {
        windows = new List<CapturedWindow>(desktopWindows);
    }

    public int FindWinodwByTtitle(string title)
    {
        CapturedWindow w = windows.Find(x => x.title == title);
        return w != null ? w.id : -1;
    }

    public CapturedWindow FindWindowByID(int id)
    {
        return windows.Find(x => x.id == id);
    }

    internal CapturedWindow LiveWindow(int id)
    {
        return desktopWindows.Find(x => x.id == id);
    }

    // A blank texture of the given size, kept while the size stays the same.
    internal static Texture2D Blank(Texture2D current, int width, int height)
    {
        return current != null && current.width == width && current.height == height ? current : new Texture2D(width, height);
    }
}

public class ContainerElement : MonoBehaviour
{
    int windowId = -1;
    bool capturing;
    Texture2D blank;

    public Texture2D texture
    {
        get
        {
            if (!isValid()) return null;
            CapturedWindow w = MeshElement.instance.LiveWindow(windowId);
            return blank = MeshElement.Blank(blank, w.width, w.height);
        }
    }

    public bool isValid()
    {
        return capturing && MeshElement.instance != null && MeshElement.instance.LiveWindow(windowId) != null;
    }

    public void OnStartCapture(int windowId)
    {
        this.windowId = windowId;
        capturing = true;
    }

    public void OnStopCapture()
    {
        capturing = false;
        blank = null;
    }
}

public class ButtonElement : MonoBehaviour
{
    // Desktop index, into Display.displays.
    public int id;
    bool capturing;
    Texture2D blank;

    public Texture2D texture
    {
        get
        {
            if (!isValid()) return null;
            Display d = Display.displays[id];
            return blank = MeshElement.Blank(blank, d.systemWidth, d.systemHeight);
        }
    }

    public bool isValid()
    {
        return capturing && id >= 0 && id < Display.displays.Length;
    }

    public void OnStartCapture()
    {
        capturing = true;
    }

    public void OnStopCapture()
    {
        capturing = false;
        blank = null;
    }
}
