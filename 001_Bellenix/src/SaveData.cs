using System.Collections.Generic;
using UnityEngine;

// 마우스(입력) 전달 설정 — 기본값은 kDefaultMouseSettingText 와 같다
[System.Serializable]
public class MouseSettingData
{
    public bool loaded;
    public int usemouse = 0;
    public string hwnd = "";
    public string tuiohost = "127.0.0.1";
    public int tuioport = 3333;
    public int marker = 0;
    public int debuglog = 0;
    public int usesensor = 0;
    public int sensorport = 3334;
    public float sensorx = 0f;
    public float sensory = 0f;
    public float sensorw = 1f;
    public float sensorh = 1f;
    public int sensorflipx = 0;
    public int sensorflipy = 0;
    public int sensormax = 20;
}

[System.Serializable]
public class ArrangeSettingData
{
    public int posX;
    public int posY;
    public float scaleX;
    public float scaleY;
    public int posWinX;
    public int posWinY;
    public float scaleWinX;
    public float scaleWinY;
}

[System.Serializable]
public class RunSettingData
{
    public bool bStartRunMode;
    public float DelayStart;
}

[System.Serializable]
public class CommSettingData
{
    public bool bStartCommMode;
    public string serverIP;
    public int serverPort;
    public string playerName;
    public bool isMovieSynched;
    public int netMovieCount;
    public string movieName1;
    public string movieFullpath1;
    public string movieName2;
    public string movieFullpath2;
    public bool bStartKeyCommMode;
    public string keyPlay;
    public string keyPausePlay;
    public string keyStop;
}

[System.Serializable]
public class SerialCommSettingData
{
    public bool bStartCommMode;
    public string socketPort;
    public int socketBaud;
    public bool startDataBool;
    public string startData;
    public string endData;
    public bool useAckBool;
    public bool useAckEndBool;
    public string dataAckEnd;
    public bool useAckStartBool;
    public string dataAckStart;
    public string requestSocketData;
    public string requestSocketCmd;
    public string requestMovieData;
    public string requestMovieCmd;
}

[System.Serializable]
public class SceenData
{
    public int screentype;
    public int layoutIndex;
    public int resolutionIndex;
    public int blendCount;
    public bool loadMovie;
    public string mediaName;
    public bool bLoadFolder;
    public string windowName;
    public int desktopIndex1;
    public int desktopIndex2;
    public bool usingCustomResolution;
    public int customWidth;
    public int customHeight;
    public int customX;
    public int customY;
    public bool bAllwaysTop;
    public bool using4KApi;
}

// 12 슬롯: 코너 TL,TR,BR,BL 다음 top/right/bottom/left 의 A/B 핸들
[System.Serializable]
public class ScreenCurveData
{
    public Vector3[] handleMoviePos;
    public Vector3[] handleWindowPos;
    public Vector3[] handleDesktopLeftPos;
    public Vector3[] handleDesktopRightPos;

    public ScreenCurveData()
    {
        handleMoviePos = new Vector3[12];
        handleWindowPos = new Vector3[12];
        handleDesktopLeftPos = new Vector3[12];
        handleDesktopRightPos = new Vector3[12];
    }
}

[System.Serializable]
public class ScreenQuickCornerData
{
    public Vector3[] handleQuickCornerPos;

    public ScreenQuickCornerData()
    {
        handleQuickCornerPos = new Vector3[12];
    }
}

[System.Serializable]
public class ScreenGridData
{
    public ScreenQuickCornerData cornerCurveData;
    public int colCount;
    public int rowCount;
    public Vector2[] lsitGrids;

    // 0 left, 1 right, 2 top, 3 down
    public bool[] edge_sides_open;
    public float[] edge_sides_percent;
    public float fXUVMove;
    public float fYUVMOve;
    public bool[] mask_sides_open;
    public float[] mask_sides_size;

    public Vector3 _base_shift_rgb;
    public Vector3 _base_compensation_rgb;
    public float fColorBrightness;
    public float fColorContrast;
    public float fColorGamma;
    public float fColorLevel;

    public List<Vector2> charValues;
    public List<Vector2> charValues2;
    public List<Vector2> charValues3;
    public List<Vector2> charValues4;
    public float fScreenGamma;
    public float fScreenGamma2;
    public float fScreenGamma3;
    public float fScreenGamma4;
    public bool isDetailSetting;
    public bool isDetailSetting2;
    public bool isDetailSetting3;
    public bool isDetailSetting4;
    public Vector2[] fScreenDetailGamma;
    public Vector2[] fScreenDetailGamma2;
    public Vector2[] fScreenDetailGamma3;
    public Vector2[] fScreenDetailGamma4;

    public ScreenGridData()
    {
        edge_sides_open = new bool[4];
        edge_sides_percent = new float[4];
        mask_sides_open = new bool[4];
        mask_sides_size = new float[4];
    }
}
