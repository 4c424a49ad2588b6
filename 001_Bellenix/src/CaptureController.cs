/*
 * Copies captured desktop or window textures into UI RawImages every frame and starts and stops
 * those captures. Two serializable types hold a nested list of points with focused column and row
 * indices. curCaptrueType chooses the path RefreshTextures takes: desktop mode feeds two images
 * from a left and a right source, and window mode feeds one. OnStatCaptureLogic runs a coroutine
 * that polls the window list by title until a match appears, starts window capture, then keeps
 * polling and restarts the whole search when the window disappears. findWindowID is shared by
 * OnSetWinName, GetWindowInfo and that coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class MP_ROW_PTS
{
    public List<MP_MY_PTS> pRow = new List<MP_MY_PTS>();
}
[System.Serializable]
public class MP_COL_ROW_PTS
{
    public List<MP_ROW_PTS> pCol = new List<MP_ROW_PTS>();
    /// <summary>
    /// The outer list holds rows of points; both focus indices start at -1, which matches no list
    /// index.
    /// </summary>
    [Header(">선택 col/row ")]
    public int foucs_col = -1;
    public int foucs_row = -1;
}
public class CaptureController : MonoBehaviour
{
    public void InitializeCapture()
    {
    }
    [Header("윈도우")]
    public int findWindowID;
    public ContainerElement uwcTextureWin;
    public RawImage imgTargetWint;

    [Header(">데스크탑")]
    public ButtonElement uwcTextureLeft;
    public ButtonElement uwcTextureRight;

    [Header(">대상 텍스쳐")]
    public RawImage imgTargetLeft;
    public RawImage imgTargetRight;

    public ScreenType curCaptrueType = ScreenType.Window;
    public string FindwindowName = "";

    /// <summary>
    /// Each property queries its source again on every read.
    /// </summary>
    bool isValidLeft => uwcTextureLeft.isValid();
    bool isValidRight => uwcTextureRight.isValid();
    bool isValidWin => uwcTextureWin.isValid();

    void Start()
    {
        InitializeCapture();
    }

    /// <summary>
    /// In desktop mode both sources must be valid, so if either fails neither image is updated on
    /// that call; a null texture or a missing image skips only that side.
    /// </summary>
    public void RefreshTextures()
    {
        if (curCaptrueType == ScreenType.Desktop)
        {
            if (!isValidLeft) return;
            if (!isValidRight) return;

            //左边
            Texture2D texLeft = uwcTextureLeft.texture;
            if (texLeft != null && imgTargetLeft)
            {
                imgTargetLeft.enabled = false;
                imgTargetLeft.material.mainTexture = texLeft; // texture
                imgTargetLeft.enabled = true;
            }

            //右边
            Texture2D texRight = uwcTextureRight.texture;
            if (texRight != null && imgTargetRight)
            {
                imgTargetRight.enabled = false;
                imgTargetRight.material.mainTexture = texRight;
                imgTargetRight.enabled = true;
            }
        }
        else if (curCaptrueType == ScreenType.Window)
        {
            if (!isValidWin) return;

            Texture2D texWin = uwcTextureWin.texture;
            if (texWin != null && imgTargetWint)
            {
                imgTargetWint.enabled = false;
                imgTargetWint.material.mainTexture = texWin; // texture
                imgTargetWint.enabled = true;
            }

        }
    }
    /// <summary>
    /// Called every frame, so each image's material keeps pointing at the current capture texture.
    /// </summary>
    void Update()
    {
        RefreshTextures();
    }
    public void OnStopAllCapture()
    {
        uwcTextureLeft.OnStopCapture();
        uwcTextureRight.OnStopCapture();
        imgTargetLeft.enabled = false;
        imgTargetRight.enabled = false;
        uwcTextureWin.OnStopCapture();
        imgTargetWint.enabled = false;
    }
    public void OnStopCapture(ScreenType type)
    {
        if (type == ScreenType.Desktop)
        {
            uwcTextureLeft.OnStopCapture();
            uwcTextureRight.OnStopCapture();
            imgTargetLeft.enabled = false;
            imgTargetRight.enabled = false;
        }
        else if (type == ScreenType.Window)
        {
            uwcTextureWin.OnStopCapture();
            imgTargetWint.enabled = false;
        }
    }
    public void OnReadyCapture(ScreenType type)
    {
        if (type == ScreenType.Desktop)
        {
            imgTargetLeft.enabled = true;
            imgTargetRight.enabled = true;
        }
        else if (type == ScreenType.Window)
        {
            imgTargetWint.enabled = true;
        }
    }
    public void OnStartCaptureType(ScreenType type)
    {
        curCaptrueType = type;
    }
    public void OnSetDesktopIndex(int left, int right)
    {
        // Indices outside the accepted range leave both captures untouched; otherwise each side is
        // stopped, given its new index, shown and started again, in that order.
        if ((left >= 0 && left < 4) && (right >= 0 && right <= 4))
        {
            uwcTextureLeft.OnStopCapture();
            if (uwcTextureLeft)
            {
                uwcTextureLeft.id = left;
            }
            imgTargetLeft.enabled = true;
            uwcTextureLeft.OnStartCapture();

            uwcTextureRight.OnStopCapture();
            if (uwcTextureRight)
            {
                uwcTextureRight.id = right;
            }
            imgTargetRight.enabled = true;
            uwcTextureRight.OnStartCapture();
        }
    }
    /// <summary>
    /// An empty title returns false without a lookup; otherwise findWindowID is overwritten with
    /// the lookup result, even when that result is -1.
    /// </summary>
    public bool OnSetWinName(string title)
    {
        if (title.Length > 0)
        {
            findWindowID = MeshElement.instance.FindWinodwByTtitle(title);
            if (findWindowID != -1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// For example, a window with id 3 gives "id: 3", a newline, then "handle: " and its handle;
    /// outside window mode, or when no window matches findWindowID, the result is empty.
    /// </summary>
    public string GetWindowInfo()
    {
        if (curCaptrueType == ScreenType.Window)
        {
            var obj = MeshElement.instance.FindWindowByID(findWindowID);
            if (obj != null)
            {
                string info = @"";
                info += @"id: " + obj.id.ToString() + "\n";
                info += @"handle: " + obj.Handle.ToString();
                return info;
            }
        }
        return @"";
    }
    public void OnStatCaptureLogic(string windowName)
    {
        FindwindowName = windowName;
        // Stopping by name first keeps only one search coroutine running, because a repeated call
        // ends the previous search before the new one starts.
        StopCoroutine("_UpdateCaptureLogic");
        StartCoroutine("_UpdateCaptureLogic");
    }
    IEnumerator _UpdateCaptureLogic()
    {
        bool _IsSetWindowFindSucess = false;
        _IsSetWindowFindSucess = OnSetWinName(FindwindowName);
        // Retries once a second and refreshes the window list before each wait, so newly opened
        // windows can be found.
        while (!_IsSetWindowFindSucess)
        {
            _IsSetWindowFindSucess = OnSetWinName(FindwindowName);
            if (!_IsSetWindowFindSucess)
            {
                MeshElement.instance.OnRefreshWindowList();
                yield return new WaitForSeconds(1);
            }
        }

        // The two waits add up to four seconds between finding the window and starting its
        // capture.
        yield return new WaitForSeconds(1);

        yield return new WaitForSeconds(3);

        if (_IsSetWindowFindSucess)
        {
            Debug.Log(@"<color=yellow> 2. start capture layout :  "+ MP_MultiScreen.Instance.layout.ToString() + " </color>");
            uwcTextureWin.OnStartCapture(findWindowID);
            imgTargetWint.enabled = true;
        }

        // Checks every second that the title still resolves; if it does not, window capture stops,
        // and after two seconds the search starts again from the beginning and this run ends.
        while (true)
        {
            MeshElement.instance.OnRefreshWindowList();

            findWindowID = MeshElement.instance.FindWinodwByTtitle(FindwindowName);
            if (findWindowID != -1)
            {
                yield return new WaitForSeconds(1);
            }
            else
            {
                OnStopCapture(ScreenType.Window);
                yield return new WaitForSeconds(2);
                OnStatCaptureLogic(FindwindowName);
                yield return null;
                yield break;
            }
        }
    }
}
