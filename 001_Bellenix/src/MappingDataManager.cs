/*
 * Keeps the mapper's settings in one place. At startup it reads the input-forwarding options from
 * a "key: value" text file beside the executable. Through DataFile it writes and reads the mapping
 * state as keyed entries. SaveData copies the current values out of the singletons
 * (ArrangeController, ButtonBase, CommPanel, ScreenManager2, MP_MultiScreen) into its own fields
 * and writes each one under a fixed key to mapping.dat, backup.dat or a timestamped file in the
 * log folder. LoadData reads those keys back from one file and pushes them into the same
 * singletons in a fixed order. Instance is assigned in Awake, and the version label is read in
 * Start.
 */
using AwesomeCharts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UIWidgets.Examples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most data fields are snapshots. SaveData overwrites them from the live controllers before
/// writing, and LoadData overwrites them from the file before pushing them back out, so between
/// calls they hold whatever the last of the two left.
/// </summary>
public class MappingDataManager : MonoBehaviour
{
#region 버젼
    [Header("버젼")]
    public bool isPro = true;
    /// <summary>
    /// Filled in Start from the scene's version label. SaveData writes it under "version" as the
    /// first entry of every file. LoadData replaces it with the stored value, or keeps the current
    /// one when the key is absent.
    /// </summary>
    public string curVersion ="";
#endregion

    [Header(">영상 볼륨")]
    public float fMovieVolume = 1f;
    [Header(">ndi 이름")]
    public string strNDIName = "";
    [Header(">마우스 전달 설정 (mousesetting.txt (실행 파일 옆))")]
    public MouseSettingData mouseSetting = new MouseSettingData();

  /// <summary>
  /// Name of the file written by the latest quit backup. It is set near the top of SaveData and
  /// reused for every write of that same call.
  /// </summary>
  public string strQuitBackupName = "";
    /// <summary>
    /// Cleared by OnDeleteSaveFile and set at the very end of a LoadData that found its file. It
    /// turns true only after a load that ran through without throwing.
    /// </summary>
    public bool bReady = false;

    /// <summary>
    /// Mirrors the loop switch. LoadData reads "loopmovie" with this value as the fallback and sets
    /// ScreenManager2's switchMovieLoop from the result.
    /// </summary>
    public bool isLoopMovie = true;
    /// <summary>
    /// Path of the wait video. LoadData opens it only when isWaitMovie is true and this is not the
    /// empty string.
    /// </summary>
    public string waitMmediaName = "";

    [TooltipAttribute("윈도우시작이덱스")]
    public int winStartIdx = 0;
    [Header(">정열 셋팅")]
    public ArrangeSettingData arrangeData;
    [Header(">실행셋팅")]
    public RunSettingData runSettingData;
    [Header(">통신셋팅/시리얼 통신")]
    public CommSettingData commSettingData;
    public SerialCommSettingData serialCommData;


    [TooltipAttribute("클라이언트 싱크")]
    public int minLatecy = 50;
    public int maxLatency = 100;
    public float interporLatency = 0.1f;

    [TooltipAttribute("커브정보")]
    public ScreenCurveData screenCurveData;

    [TooltipAttribute("신정보")]
    public SceenData sceenData;
    public bool bLoadAlnbum = false;
    public bool isWaitMovie = false;
    [TooltipAttribute("스크린 그리드 데이타 ")]
    public ScreenGridData[] screenGridDatas;
    [TooltipAttribute("마스크 이미지 설정")]
    public bool[] usingLoadMask;
    public string[] loadMaskNames;
    [TooltipAttribute("마스크 이미지 설정")]
    public bool[] usingDrawMask;
    public string[] loadDrawMaskNames;

    [Header(">프로세싱")]
    public float fColorBrightness = 0f;
    public float fColorContrast = 0f;
    public float fColorGamma = 0f;
    public float fColorLevel = 0f;

    /// <summary>
    /// The last MappingDataManager whose Awake or InitializeInstance ran. LoadData reads
    /// commSettingData and strNDIName through it rather than through this.
    /// </summary>
    public static MappingDataManager Instance;
    /// <summary>
    /// Unity runs Awake before the Start of objects loaded with the same scene, so Instance and
    /// mouseSetting are assigned before those Start calls read them.
    /// </summary>
    private void Awake()
    {
        InitializeInstance();
    }

    /// <summary>
    /// Each call reassigns Instance and reads mousesetting.txt again from disk, throwing away the
    /// previous mouseSetting object.
    /// </summary>
    public void InitializeInstance()
    {
        Instance = this;

        LoadMouseSetting();
    }

    // 마우스(입력 전달) 설정 — 실행 파일 옆 mousesetting.txt (data 폴더 위)
    public static string MouseSettingPath
    {
        // Application.dataPath is the player's data folder; adding ".." and normalising with
        // GetFullPath gives its parent. A data folder at <root>/App_Data gives
        // <root>/mousesetting.txt.
        get { return Path.GetFullPath(Path.Combine(Application.dataPath, "..", "mousesetting.txt")); }
    }

    /// <summary>
    /// Reads mousesetting.txt line by line as "key: value" pairs. Each line is cut at its first
    /// "//" and trimmed, then skipped when it is empty or has no colon after its first character.
    /// Keys are compared lower-cased, so "UseMouse" works like "usemouse", and unknown keys are
    /// ignored. When a key appears twice, its last value wins.
    /// </summary>
    public void LoadMouseSetting()
    {
        string path = MouseSettingPath;
        // A new object for each call, so a key missing from the file keeps MouseSettingData's
        // initial value, not the value from an earlier read.
        mouseSetting = new MouseSettingData();
        try
        {
            // When the file is absent, the default text is written but not parsed. mouseSetting
            // keeps the new object's initial values and is marked loaded.
            if (!File.Exists(path))
            {
                // Makes sure the folder above the data folder exists. CreateDirectory does nothing
                // when it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, kDefaultMouseSettingText, Encoding.UTF8);
                mouseSetting.loaded = true;
                Debug.Log("[data] mousesetting.txt created with defaults (usemouse 0) : " + path);
                return;
            }
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw;
                // The cut is ordinal and does not look at quotes, so a value that itself contains
                // "//" loses everything from there on.
                int cut = line.IndexOf("//", StringComparison.Ordinal); // 주석은 줄바꿈까지
                if (cut >= 0) line = line.Substring(0, cut);
                line = line.Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                // A colon index of 0 or less drops lines that have no colon and lines that start
                // with one, since the key would be empty.
                if (colon <= 0) continue;
                string key = line.Substring(0, colon).Trim().ToLowerInvariant();
                // Trims spaces, then surrounding quotes, then spaces again. For hwnd :  "" the
                // value becomes the empty string, and for hwnd : "My Win" it becomes My Win.
                string val = line.Substring(colon + 1).Trim().Trim('"').Trim();
                switch (key)
                {
                    // int.TryParse writes 0 to its out field when parsing fails, so a value such
                    // as "usemouse: on" sets the setting to 0 instead of keeping its earlier
                    // value. The same holds for every integer key below.
                    case "usemouse": int.TryParse(val, out mouseSetting.usemouse); break;
                    case "hwnd": mouseSetting.hwnd = val; break;
                    // Only non-empty host text replaces the initial host; hwnd, by contrast, takes
                    // an empty value as is.
                    case "tuiohost": if (val.Length > 0) mouseSetting.tuiohost = val; break;
                    case "tuioport": int.TryParse(val, out mouseSetting.tuioport); break;
                    case "marker": int.TryParse(val, out mouseSetting.marker); break;
                    case "debuglog": int.TryParse(val, out mouseSetting.debuglog); break;
                    case "usesensor": int.TryParse(val, out mouseSetting.usesensor); break;
                    case "sensorport": int.TryParse(val, out mouseSetting.sensorport); break;
                    case "sensorflipx": int.TryParse(val, out mouseSetting.sensorflipx); break;
                    case "sensorflipy": int.TryParse(val, out mouseSetting.sensorflipy); break;
                    case "sensormax": int.TryParse(val, out mouseSetting.sensormax); break;
                    // Expects exactly four comma-separated numbers x,y,w,h. The value 0,0,1,1
                    // gives sensorx 0, sensory 0, sensorw 1 and sensorh 1. Any other count leaves
                    // all four untouched, and a part that fails float.TryParse keeps its old value
                    // because each assignment is guarded.
                    case "sensorrect":
                        string[] rv = val.Split(',');
                        if (rv.Length == 4)
                        {
                            float rx, ry, rw, rh;
                            if (float.TryParse(rv[0].Trim(), out rx)) mouseSetting.sensorx = rx;
                            if (float.TryParse(rv[1].Trim(), out ry)) mouseSetting.sensory = ry;
                            if (float.TryParse(rv[2].Trim(), out rw)) mouseSetting.sensorw = rw;
                            if (float.TryParse(rv[3].Trim(), out rh)) mouseSetting.sensorh = rh;
                        }
                        break;
                }
            }
            // Reached only when every line was read without an exception. On the catch path below,
            // loaded is not set by this method.
            mouseSetting.loaded = true;
            Debug.Log("[data] mousesetting.txt : usemouse=" + mouseSetting.usemouse + "  hwnd='" + mouseSetting.hwnd + "'  tuio " +
                      mouseSetting.tuiohost + ":" + mouseSetting.tuioport + "  marker=" + mouseSetting.marker + "  (" + path + ")");
        }
        catch (Exception e)
        {
            // Any I/O or parse exception is logged as a warning and swallowed, so startup goes on
            // with partly filled settings.
            Debug.LogWarning("[data] mousesetting.txt read failed : " + e.Message + "  (" + path + ")");
        }
    }

    // 기본 설정 파일 본문 (없을 때 만든다)
    private const string kDefaultMouseSettingText =
        "// Lumen 맵퍼 마우스(입력) 전달 설정\n" +
        "// - 실행 파일 옆(data 폴더 위) 의 이 파일을 시작 시 읽는다. 없으면 기본값으로 다시 만든다.\n" +
        "// - 형식 : 키 : 값     // 뒤는 주석\n\n" +
        "usemouse: 0   // 0: 사용 않함 1: tuio 방식 2: postmessage방식\n\n" +
        "hwnd :  \"\"        // 2.postmessage 방식 사용시 윈도우 핸들이름\n\n" +
        "// (선택) tuio 방식일 때 보낼 곳. 같은 PC 면 그대로 둔다.\n" +
        "tuiohost : 127.0.0.1\n" +
        "tuioport : 3333\n\n" +
        "// 전달 위치 마커(빨간 사각형) 표시 여부 — 정합 확인용\n" +
        "marker : 0   // 0: 숨김 1: 보임\n" +
        "// 입력 전달 디버그 로그 (프레임마다 찍히므로 운영에선 0)\n" +
        "debuglog : 0   // 0: 끔 1: 켬\n\n" +
        "// ---- 센서 입력 (Lumen Sensor 등이 보내는 TUIO 를 받아 소스로 전달) ----\n" +
        "// 센서는 벽에 보이는 영상 기준으로 캘리브레이션되어 있다고 본다 (워프 역변환을 걸지 않음).\n" +
        "usesensor  : 0        // 0: 사용 않함 1: 사용\n" +
        "sensorport : 3334     // 센서 TUIO 를 받을 포트 (tuioport 와 달라야 한다)\n\n" +
        "// 센서 0..1 이 소스의 어느 사각형에 해당하는지 (센서 영역이 영상과 다를 때만 조정)\n" +
        "sensorrect : 0,0,1,1  // x,y,w,h\n" +
        "sensorflipx: 0        // 0: 그대로 1: 좌우 뒤집음\n" +
        "sensorflipy: 0        // 0: 그대로 1: 상하 뒤집음\n" +
        "sensormax  : 20       // 동시 포인터 상한\n";

    /// <summary>
    /// ReadSceneVersion dereferences SceneVersionNumber.Instance and its Label, so both have to
    /// exist by the time this Start runs.
    /// </summary>
    private void Start()
    {
        ReadSceneVersion();
    }

    /// <summary>
    /// Overwrites curVersion with the label's current text. A later LoadData that finds a "version"
    /// entry replaces it again.
    /// </summary>
    public void ReadSceneVersion()
    {
        curVersion = SceneVersionNumber.Instance.Label.text;
    }

    private void Update()
    {
        TickUpdate();
    }

    public void TickUpdate()
    {
    }

    /// <summary>
    /// Set only by OnDealySaveBackupData. The next SaveData deletes mapping.dat before it writes
    /// and clears the flag, so the flag affects exactly one save.
    /// </summary>
    public bool usingBackupFile = false;
  
    private void OnApplicationQuit()
    {
    }


    /// <summary>
    /// Clears the in-memory grid snapshot and the ready flag, resets the controllers, then deletes
    /// mapping.dat. After this, isRunMode returns false until a new main save is written.
    /// </summary>
    public void OnDeleteSaveFile()
    {
        screenGridDatas = null;
        bReady = false;
        OnClearData();
        DataFile.DeleteFile("..\\data\\mapping.dat");
    }

    /// <summary>
    /// Replaces the curve data with a new object and calls initData on the arrange, colour and
    /// frame controllers. The two network path labels are cleared only when their references are
    /// set, because an unassigned or destroyed Unity object tests false.
    /// </summary>
    private void OnClearData()
    {
        screenCurveData = new ScreenCurveData();

        ArrangeController.Instance.initData();
        ColorAdjustSettings.Instance.initData();
        FrameBase.Instance.initData();

        if (CommPanel.Instance.txtPathNetFileName1)
        {
            CommPanel.Instance.txtPathNetFileName1.text = "";
        }
        if (CommPanel.Instance.txtPathNetFileName2)
        {
            CommPanel.Instance.txtPathNetFileName2.text = "";
        }
    }
    /// <summary>
    /// Writes the main mapping.dat with both backup flags off.
    /// </summary>
    private void OnSaveData()
    {
        SaveData();
    }
    /// <summary>
    /// Only checks that the main file exists; it does not open it or check its keys.
    /// </summary>
    public bool isHaveLoadFile()
    {
        return DataFile.FileExists("../data/mapping.dat");
    }

    /// <summary>
    /// Reads just the "runsetting" entry of mapping.dat and returns its bStartRunMode. It returns
    /// false when the file does not exist.
    /// </summary>
    public bool isRunMode()
    {
        if (DataFile.FileExists("..\\data\\mapping.dat"))
        {
            RunSettingData tempRunSettingData = new RunSettingData();
            tempRunSettingData = DataFile.Load<RunSettingData>("runsetting", "..\\data\\mapping.dat");
            if (tempRunSettingData.bStartRunMode)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }


    /// <summary>
    /// True when backup.dat exists. It says nothing about whether the file holds every key LoadData
    /// reads.
    /// </summary>
    public bool isBackup()
    {
        if (!DataFile.FileExists("..\\data\\backup.dat"))
        {
            return false;
        }

        return true;

    }



    /// <summary>
    /// Writes a full snapshot to a new file in data\log, named "backup_" followed by the local time
    /// down to the second.
    /// </summary>
    public void OnSaveBackUp()
    {
        SaveData(true, true);
    }


    /// <summary>
    /// 셋팅 백업
    /// </summary>
    public void SaveDataBackUp()
    {
        Debug.Log(">save backup data ");

        SaveData(true);
    }
    /// <summary>
    /// 로드 백업 삭제및 셋팅
    /// </summary>
    public void LoadDataBackUp()
    {
        Debug.Log(">>>>LoadDataBackUp 1.load  ");
        Invoke("OnDealySaveBackupData", 3f);
        
    }

    /// <summary>
    /// Sets usingBackupFile, and SaveData then deletes mapping.dat and writes it again from
    /// whatever the controllers hold after the three-second delay. Settings loaded into them from
    /// backup.dat by that time become the new main file.
    /// </summary>
    public void OnDealySaveBackupData() {
        Debug.Log(">>>>LoadDataBackUp  2. save usingBackupFile :" + usingBackupFile); 
        usingBackupFile = true;
        SaveData();    
    }


    /// <summary>
    /// Picks one target for all writes of the call. isBackup false gives data\mapping.dat and
    /// ignores isQuitBackup; isBackup true gives data\backup.dat; both true give a new file in
    /// data\log. Each section copies values from the live controllers into this object's fields,
    /// then writes them with DataFile.Save under a fixed key. LoadData reads the same keys, so
    /// renaming one here needs the same change there.
    /// </summary>
    public void SaveData(bool isBackup = false, bool isQuitBackup = false)
    {
        Debug.Log("<color=yellow> ------ [datamgr] save data isBackup : " + isBackup+ " isQuitBackup:"+isQuitBackup + "</color>");

        Debug.Log(">>>>SaveData  usingBackupFile:" + usingBackupFile);
        
        

        // Runs whatever the two flags are, so a backup save made while the flag is set also
        // removes mapping.dat.
        if (usingBackupFile) // 삭제만한다 
        {
             
            DataFile.DeleteFile("..\\data\\mapping.dat");
            usingBackupFile = false;
        }

        if (isBackup)
        {
            if(isQuitBackup)
            {
                // Built once per quit backup, before any other write, and reused by every later
                // write of this call. Two quit backups in the same second get the same name.
                strQuitBackupName = "backup_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".dat";
                DataFile.Save<string>("version", curVersion, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {


                DataFile.Save<string>("version", curVersion, "..\\data\\backup.dat");
            }
           
        }
        else
        {
            DataFile.Save<string>("version", curVersion, "..\\data\\mapping.dat");
        }

        // A new object per save, so arrangeData mirrors the last snapshot written. It keeps both
        // the content placement (pos, scale) and the window placement (posWin, scaleWin).
        arrangeData = new ArrangeSettingData();
        arrangeData.posX = ArrangeController.Instance.posX;
        arrangeData.posY = ArrangeController.Instance.posY;
        arrangeData.scaleX = ArrangeController.Instance.scaleX;
        arrangeData.scaleY = ArrangeController.Instance.scaleY;
         
        arrangeData.posWinX = ArrangeController.Instance.posWinX;
        arrangeData.posWinY = ArrangeController.Instance.posWinY;
        arrangeData.scaleWinX = ArrangeController.Instance.scaleWinX;
        arrangeData.scaleWinY = ArrangeController.Instance.scaleWinY;

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<ArrangeSettingData>("arrangesetting", arrangeData, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<ArrangeSettingData>("arrangesetting", arrangeData, "..\\data\\backup.dat");
            }

        }
        else
        {
            DataFile.Save<ArrangeSettingData>("arrangesetting", arrangeData, "..\\data\\mapping.dat");
        }
       
        // Run mode and start delay come from ButtonBase; isRunMode reads this entry alone to
        // decide run mode.
        runSettingData = new RunSettingData();
        runSettingData.bStartRunMode = ButtonBase.Instance.bStartRunMode;
        runSettingData.DelayStart = ButtonBase.Instance.DelayStart;
        if(isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<RunSettingData>("runsetting", runSettingData, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<RunSettingData>("runsetting", runSettingData, "..\\data\\backup.dat");
            }

        }else
        {
            DataFile.Save<RunSettingData>("runsetting", runSettingData, "..\\data\\mapping.dat");
            
        }

        if(isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<int>("minlatency", minLatecy, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<int>("maxletency", maxLatency, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<float>("latencyinterpo", interporLatency, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<int>("minlatency", minLatecy, "..\\data\\backup.dat");
                DataFile.Save<int>("maxletency", maxLatency, "..\\data\\backup.dat");
                DataFile.Save<float>("latencyinterpo", interporLatency, "..\\data\\backup.dat");
            }
            
        }else
        {
            DataFile.Save<int>("minlatency", minLatecy, "..\\data\\mapping.dat");
            DataFile.Save<int>("maxletency", maxLatency, "..\\data\\mapping.dat");
            DataFile.Save<float>("latencyinterpo", interporLatency, "..\\data\\mapping.dat");
        }

        // Serial values come partly from CommPanel fields and partly from the text of its two ack
        // input fields, so the ack data is stored exactly as typed.
        serialCommData = new SerialCommSettingData();
        serialCommData.bStartCommMode = CommPanel.Instance.bStartSerialMode;
        serialCommData.socketPort = CommPanel.Instance.socketPort;
        serialCommData.socketBaud = CommPanel.Instance.socketBaud;
        serialCommData.startDataBool = CommPanel.Instance.startDataBool;
        serialCommData.startData = CommPanel.Instance.startData;
        serialCommData.endData = CommPanel.Instance.endData;
        serialCommData.useAckBool = CommPanel.Instance.useAckBool;


        serialCommData.useAckEndBool = CommPanel.Instance.useAckEndBool;
        serialCommData.dataAckEnd = CommPanel.Instance.inputAckEndData.text;

        serialCommData.useAckStartBool = CommPanel.Instance.useAckStartBool;
        serialCommData.dataAckStart = CommPanel.Instance.inputAckStartData.text;
        // These four CommPanel calls run on every save, backups included, before the serial
        // settings are written; LoadData restores the request and movie fields from serialCommData.
        CommPanel.Instance.OnValueChangeRequestData();
        CommPanel.Instance.OnValueChangeRequestCmd();

        CommPanel.Instance.OnValueChangeMovieData();
        CommPanel.Instance.OnValueChangeMovieCmd();
        // These four request and movie values are the ones LoadData hands back through
        // OnSetRequestData, OnSetRequestCmd, OnSetMovieData and OnSetMovieCmd.
        serialCommData.requestSocketData = CommPanel.Instance.requestSocketData;
        serialCommData.requestSocketCmd = CommPanel.Instance.requestSocketCmd;
        serialCommData.requestMovieData = CommPanel.Instance.requestMovieData;
        serialCommData.requestMovieCmd = CommPanel.Instance.requestMovieCmd;

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<SerialCommSettingData>("serialcommsetting", serialCommData, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<SerialCommSettingData>("serialcommsetting", serialCommData, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<SerialCommSettingData>("serialcommsetting", serialCommData, "..\\data\\mapping.dat");
        }

        // The key bindings are stored as the raw text of the three key input fields, and key mode
        // as the switch's IsOn state.
        commSettingData = new CommSettingData();
        commSettingData.bStartCommMode = CommPanel.Instance.bStartCommMode;
        commSettingData.serverIP = CommPanel.Instance.serverIP;
        commSettingData.serverPort = CommPanel.Instance.serverPort;
        commSettingData.playerName = CommPanel.Instance.serverPlayerName;
        commSettingData.isMovieSynched = CommPanel.Instance.isMovieSynched;
        commSettingData.netMovieCount = CommPanel.Instance.netMovieCount;
        commSettingData.movieName1 = CommPanel.Instance.movieName1;
        commSettingData.movieFullpath1 = CommPanel.Instance.movieFullpath1;
        commSettingData.movieName2 = CommPanel.Instance.movieName2;
        commSettingData.movieFullpath2 = CommPanel.Instance.movieFullpath2;
        commSettingData.bStartKeyCommMode = CommPanel.Instance.keyinputModeSwitch.IsOn;
        commSettingData.keyPlay = CommPanel.Instance.inputKey1.text;
        commSettingData.keyPausePlay = CommPanel.Instance.inputKey2.text;
        commSettingData.keyStop = CommPanel.Instance.inputKey3.text;

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<CommSettingData>("commsetting", commSettingData, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<CommSettingData>("commsetting", commSettingData, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<CommSettingData>("commsetting", commSettingData, "..\\data\\mapping.dat");
        }

        // The enums are stored as ints, so the screen type, layout, resolution and blend count
        // round-trip only while their numeric values stay the same.
        sceenData = new SceenData();
        sceenData.screentype = (int)ScreenManager2.Instance.curScreenType;
        sceenData.layoutIndex = (int)MP_MultiScreen.Instance.layout;
        sceenData.resolutionIndex = (int)MP_MultiScreen.Instance.screen_reslotion;
        sceenData.blendCount = (int)MP_MultiScreen.Instance.blend_count;

        sceenData.loadMovie = ScreenManager2.Instance.bLoadMovie;
        sceenData.mediaName = ScreenManager2.Instance.mediapath;
        sceenData.bLoadFolder = ScreenManager2.Instance.bLoadFolderMovie;
        sceenData.windowName = ScreenManager2.Instance.windowName;
        sceenData.desktopIndex1 = ScreenManager2.Instance.desktopIndex1;
        sceenData.desktopIndex2 = ScreenManager2.Instance.desktopIndex2;
        sceenData.usingCustomResolution = ScreenManager2.Instance.usingCustomResolution;
        sceenData.customWidth = ScreenManager2.Instance.customWidth;
        sceenData.customHeight = ScreenManager2.Instance.customHeight;
        sceenData.customX = ScreenManager2.Instance.customX;
        sceenData.customY = ScreenManager2.Instance.customY;
        sceenData.bAllwaysTop = ScreenManager2.Instance.usingCutomTop;
        sceenData.using4KApi = ScreenManager2.Instance.using4KApi; 


        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<SceenData>("scene", sceenData, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<SceenData>("scene", sceenData, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<SceenData>("scene", sceenData, "..\\data\\mapping.dat");
        }


        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<bool>("loopmovie", isLoopMovie, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<bool>("loopmovie", isLoopMovie, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<bool>("loopmovie", isLoopMovie, "..\\data\\mapping.dat");
        }

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<bool>("bLoadAlnbum", bLoadAlnbum, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<bool>("bLoadAlnbum", bLoadAlnbum, "..\\data\\backup.dat");
            }
        }
        else
        {
            DataFile.Save<bool>("bLoadAlnbum", bLoadAlnbum, "..\\data\\mapping.dat");
        }
        
        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<bool>("isWaitMovie", isWaitMovie, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<string>("waitMmediaName", waitMmediaName, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<bool>("isWaitMovie", isWaitMovie, "..\\data\\backup.dat");
                DataFile.Save<string>("waitMmediaName", waitMmediaName, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<bool>("isWaitMovie", isWaitMovie, "..\\data\\mapping.dat");
            DataFile.Save<string>("waitMmediaName", waitMmediaName, "..\\data\\mapping.dat");
        }

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<int>("rowcount", MP_MultiScreen.Instance.ROWS, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<int>("colcount", MP_MultiScreen.Instance.COLUMNS, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<int>("rowcount", MP_MultiScreen.Instance.ROWS, "..\\data\\backup.dat");
                DataFile.Save<int>("colcount", MP_MultiScreen.Instance.COLUMNS, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<int>("rowcount", MP_MultiScreen.Instance.ROWS, "..\\data\\mapping.dat");
            DataFile.Save<int>("colcount", MP_MultiScreen.Instance.COLUMNS, "..\\data\\mapping.dat");
        }


        // Count and entries come from the one list taken here, so "screencount" equals the number
        // of grid entries this call writes.
        List<MP_ScreenGrid> listGrids = MP_MultiScreen.Instance.getScreenGrids();
        int screenCount = listGrids.Count; 
        // Rebuilt on each save, with one slot per grid in list order.
        screenGridDatas = new ScreenGridData[screenCount];
        int dataIndex = 0;

        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<int>("screencount", screenCount, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<int>("screencount", screenCount, "..\\data\\backup.dat");
            }

        }
        else
        {
            DataFile.Save<int>("screencount", screenCount, "..\\data\\mapping.dat");
        }

        // Each grid is written under "screengrid" followed by its screen_id. LoadData reads keys
        // screengrid0 up to screengrid(count minus 1), so a grid is read back only when its
        // screen_id falls in that range.
        foreach (MP_ScreenGrid grid in listGrids) { 
            ScreenGridData rtdata = OnGetGridData(grid);


            screenGridDatas[dataIndex] = rtdata;
            dataIndex++;
            if (isBackup)
            {
                if (isQuitBackup)
                {
                    DataFile.Save<ScreenGridData>("screengrid" + grid.screen_id, rtdata, "..\\data\\log\\" + strQuitBackupName);
                }
                else
                {
                    DataFile.Save<ScreenGridData>("screengrid" + grid.screen_id, rtdata, "..\\data\\backup.dat");
                }
                
            }
            else
            {
                DataFile.Save<ScreenGridData>("screengrid" + grid.screen_id, rtdata, "..\\data\\mapping.dat");
            }


            // The four mask arrays are written inside the grid loop, once per grid and with the
            // same values each time. With zero grids they are not written at all.
            if (isBackup)
            {
                if (isQuitBackup)
                {
                    DataFile.Save<bool[]>("usingmasks", usingLoadMask, "..\\data\\log\\" + strQuitBackupName);
                    DataFile.Save<string[]>("loadmasknames", loadMaskNames, "..\\data\\log\\" + strQuitBackupName);
                    DataFile.Save<bool[]>("usingDrawMask", usingDrawMask, "..\\data\\log\\" + strQuitBackupName);
                    DataFile.Save<string[]>("loadDrawMaskNames", loadDrawMaskNames, "..\\data\\log\\" + strQuitBackupName);
                }
                else
                {
                    DataFile.Save<bool[]>("usingmasks", usingLoadMask, "..\\data\\backup.dat");
                    DataFile.Save<string[]>("loadmasknames", loadMaskNames, "..\\data\\backup.dat");
                    DataFile.Save<bool[]>("usingDrawMask", usingDrawMask, "..\\data\\backup.dat");
                    DataFile.Save<string[]>("loadDrawMaskNames", loadDrawMaskNames, "..\\data\\backup.dat");
                }
                
            }
            else
            {
                DataFile.Save<bool[]>("usingmasks", usingLoadMask, "..\\data\\mapping.dat");
                DataFile.Save<string[]>("loadmasknames", loadMaskNames, "..\\data\\mapping.dat");
                DataFile.Save<bool[]>("usingDrawMask", usingDrawMask, "..\\data\\mapping.dat");
                DataFile.Save<string[]>("loadDrawMaskNames", loadDrawMaskNames, "..\\data\\mapping.dat");
            }

        }

        // The global tone values come from this object's fields, not from a controller, so they
        // hold whatever was set on it or loaded last.
        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<float>("ColorBrightness", fColorBrightness, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<float>("ColorContrast", fColorContrast, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<float>("ColorGamma", fColorGamma, "..\\data\\log\\" + strQuitBackupName);
                DataFile.Save<float>("ColorLevel", fColorLevel, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<float>("ColorBrightness", fColorBrightness, "..\\data\\backup.dat");
                DataFile.Save<float>("ColorContrast", fColorContrast, "..\\data\\backup.dat");
                DataFile.Save<float>("ColorGamma", fColorGamma, "..\\data\\backup.dat");
                DataFile.Save<float>("ColorLevel", fColorLevel, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<float>("ColorBrightness", fColorBrightness, "..\\data\\mapping.dat");
            DataFile.Save<float>("ColorContrast", fColorContrast, "..\\data\\mapping.dat");
            DataFile.Save<float>("ColorGamma", fColorGamma, "..\\data\\mapping.dat");
            DataFile.Save<float>("ColorLevel", fColorLevel, "..\\data\\mapping.dat");
        }


        // Volume, and the strNDIName entry after it, are the last entries written.
        if (isBackup)
        {
            if (isQuitBackup)
            {
                DataFile.Save<float>("MovieVolume", fMovieVolume, "..\\data\\log\\" + strQuitBackupName);
            }
            else
            {
                DataFile.Save<float>("MovieVolume", fMovieVolume, "..\\data\\backup.dat");
            }
            
        }
        else
        {
            DataFile.Save<float>("MovieVolume", fMovieVolume, "..\\data\\mapping.dat");
        }

        if (isBackup)
        {
            if (isQuitBackup) {
                DataFile.Save<string>("strNDIName", strNDIName, "..\\data\\log\\" + strQuitBackupName);
            } else
            {
                DataFile.Save<string>("strNDIName", strNDIName, "..\\data\\backup.dat");
            }
           
        }
        else
        {
            DataFile.Save<string>("strNDIName", strNDIName, "..\\data\\mapping.dat");
        }


    }

    /// <summary>
    /// One screen's settings, as SaveData writes them under "screengrid" and as MP_MultiScreen keeps them
    /// across a rebuild of the screens.
    /// </summary>
    public ScreenGridData OnGetGridData(MP_ScreenGrid grid)
    {
        ScreenGridData rtdata = new ScreenGridData();
        rtdata.cornerCurveData = OnGetCurveData(grid.meshWarp);
        rtdata.colCount = grid.COL;
        rtdata.rowCount = grid.ROW;
        // The point array holds (COL+1)*(ROW+1) vertices. For COL 3 and ROW 2 that is 4*3 = 12
        // points.
        rtdata.lsitGrids = new Vector2[(rtdata.colCount + 1) * (rtdata.rowCount + 1)];

        int count = 0;
        // Points are copied column by column, each column in pRow order, so the index is column *
        // points per column + row. More points than the array size throws at the write; fewer
        // leave the last entries at zero.
        for (int i = 0; i < grid.grid_array.pCol.Count; i++)
        {
            for (int ii = 0; ii < grid.grid_array.pCol[i].pRow.Count; ii++)
            {
                rtdata.lsitGrids[count] = new Vector2(grid.grid_array.pCol[i].pRow[ii].pt.x, grid.grid_array.pCol[i].pRow[ii].pt.y);
                count++;
            }
        }

        // Indexes 0 to 3 are the four sides, in the order grid.edge_sides and grid.edge_masks use.
        // Blending keeps an open flag and a percent for each side, and masks keep an open flag and
        // a size.
        rtdata.edge_sides_open[0] = grid.edge_sides[0].isOpen;
        rtdata.edge_sides_open[1] = grid.edge_sides[1].isOpen;
        rtdata.edge_sides_open[2] = grid.edge_sides[2].isOpen;
        rtdata.edge_sides_open[3] = grid.edge_sides[3].isOpen;
        rtdata.edge_sides_percent[0] = grid.edge_sides[0].edgePercent;
        rtdata.edge_sides_percent[1] = grid.edge_sides[1].edgePercent;
        rtdata.edge_sides_percent[2] = grid.edge_sides[2].edgePercent;
        rtdata.edge_sides_percent[3] = grid.edge_sides[3].edgePercent;
        rtdata.fXUVMove = grid.fXUVMove;
        rtdata.fYUVMOve = grid.fYUVMove;

        rtdata.mask_sides_open[0] = grid.edge_masks[0].isOpen;
        rtdata.mask_sides_open[1] = grid.edge_masks[1].isOpen;
        rtdata.mask_sides_open[2] = grid.edge_masks[2].isOpen;
        rtdata.mask_sides_open[3] = grid.edge_masks[3].isOpen;
        rtdata.mask_sides_size[0] = grid.edge_masks[0].maskSize;
        rtdata.mask_sides_size[1] = grid.edge_masks[1].maskSize;
        rtdata.mask_sides_size[2] = grid.edge_masks[2].maskSize;
        rtdata.mask_sides_size[3] = grid.edge_masks[3].maskSize;


        rtdata._base_shift_rgb = grid._base_shift_rgb;
        rtdata._base_compensation_rgb = grid._base_compensation_rgb;

        rtdata.fColorBrightness = grid.fColorBrightness;
        rtdata.fColorContrast = grid.fColorContrast;
        rtdata.fColorGamma = grid.fColorGamma;
        rtdata.fColorLevel = grid.fColorLevel;
        rtdata.charValues = grid.charValues;
        rtdata.charValues2 = grid.charValues2;
        rtdata.charValues3 = grid.charValues3;
        rtdata.charValues4 = grid.charValues4;
        rtdata.fScreenGamma = grid.fScreenGamma;
        rtdata.isDetailSetting = grid.isDetailSetting;

        // The detail curve is copied only when detail mode is on, as (Position, Value) pairs taken
        // from the first data set. Otherwise fScreenDetailGamma keeps ScreenGridData's initial
        // value. Curves 2 to 4 below follow the same pattern with their own flag and data set.
        if (rtdata.isDetailSetting)
        {
            LineDataSet lineData = grid.DataSets[0];
            rtdata.fScreenDetailGamma = new Vector2[lineData.Entries.Count];
            for (int index = 0; index < lineData.Entries.Count; index++)
            {
                rtdata.fScreenDetailGamma[index] = new Vector2(lineData.Entries[index].Position, lineData.Entries[index].Value);
            }
        }

        rtdata.fScreenGamma2 = grid.fScreenGamma2;
        rtdata.isDetailSetting2 = grid.isDetailSetting2;

        if (rtdata.isDetailSetting2)
        {
            LineDataSet lineData = grid.DataSets2[0];
            rtdata.fScreenDetailGamma2 = new Vector2[lineData.Entries.Count];
            for (int index = 0; index < lineData.Entries.Count; index++)
            {
                rtdata.fScreenDetailGamma2[index] = new Vector2(lineData.Entries[index].Position, lineData.Entries[index].Value);
            }
        }

        rtdata.fScreenGamma3 = grid.fScreenGamma3;
        rtdata.isDetailSetting3 = grid.isDetailSetting3;

        if (rtdata.isDetailSetting3)
        {
            LineDataSet lineData = grid.DataSets3[0];
            rtdata.fScreenDetailGamma3 = new Vector2[lineData.Entries.Count];
            for (int index = 0; index < lineData.Entries.Count; index++)
            {
                rtdata.fScreenDetailGamma3[index] = new Vector2(lineData.Entries[index].Position, lineData.Entries[index].Value);
            }
        }


        rtdata.fScreenGamma4 = grid.fScreenGamma4;
        rtdata.isDetailSetting4 = grid.isDetailSetting4;

        if (rtdata.isDetailSetting4)
        {
            LineDataSet lineData = grid.DataSets4[0];
            rtdata.fScreenDetailGamma4 = new Vector2[lineData.Entries.Count];
            for (int index = 0; index < lineData.Entries.Count; index++)
            {
                rtdata.fScreenDetailGamma4[index] = new Vector2(lineData.Entries[index].Position, lineData.Entries[index].Value);
            }
        }
        return rtdata;
    }

    /// <summary>
    /// The inverse of OnGetCurveData. Indexes 0 to 3 are the corner offsets TL, TR, BR, BL; 4 to 11
    /// are the A and B bezier handles of the top, right, bottom and left edges. Both methods must
    /// keep this order, and handleQuickCornerPos needs at least 12 entries.
    /// </summary>
    public void OnUpdateCurveData(Bellenix.ImageWarp.NativeImageWarp mesh, ScreenQuickCornerData rtdata)
    {
        mesh.cornerOffsetTL = rtdata.handleQuickCornerPos[0];
        mesh.cornerOffsetTR = rtdata.handleQuickCornerPos[1];
        mesh.cornerOffsetBR = rtdata.handleQuickCornerPos[2];
        mesh.cornerOffsetBL = rtdata.handleQuickCornerPos[3];
        mesh.topBezierHandleA = rtdata.handleQuickCornerPos[4];
        mesh.topBezierHandleB = rtdata.handleQuickCornerPos[5];
        mesh.rightBezierHandleA = rtdata.handleQuickCornerPos[6];
        mesh.rightBezierHandleB = rtdata.handleQuickCornerPos[7];
        mesh.bottomBezierHandleA = rtdata.handleQuickCornerPos[8];
        mesh.bottomBezierHandleB = rtdata.handleQuickCornerPos[9];
        mesh.leftBezierHandleA = rtdata.handleQuickCornerPos[10];
        mesh.leftBezierHandleB = rtdata.handleQuickCornerPos[11];
    }
    /// <summary>
    /// Copies the twelve warp handles out of the mesh in the index layout OnUpdateCurveData reads.
    /// </summary>
    public ScreenQuickCornerData OnGetCurveData(Bellenix.ImageWarp.NativeImageWarp mesh)
    {
        ScreenQuickCornerData rtdata = new ScreenQuickCornerData();
        rtdata.handleQuickCornerPos[0] = mesh.cornerOffsetTL;
        rtdata.handleQuickCornerPos[1] = mesh.cornerOffsetTR;
        rtdata.handleQuickCornerPos[2] = mesh.cornerOffsetBR;
        rtdata.handleQuickCornerPos[3] = mesh.cornerOffsetBL;
        rtdata.handleQuickCornerPos[4] = mesh.topBezierHandleA;
        rtdata.handleQuickCornerPos[5] = mesh.topBezierHandleB;
        rtdata.handleQuickCornerPos[6] = mesh.rightBezierHandleA;
        rtdata.handleQuickCornerPos[7] = mesh.rightBezierHandleB;
        rtdata.handleQuickCornerPos[8] = mesh.bottomBezierHandleA;
        rtdata.handleQuickCornerPos[9] = mesh.bottomBezierHandleB;
        rtdata.handleQuickCornerPos[10] = mesh.leftBezierHandleA;
        rtdata.handleQuickCornerPos[11] = mesh.leftBezierHandleB;
        return rtdata;
    }

    /// <summary>
    /// Returns false and changes nothing when the file that it reads (strPath, or backup.dat with
    /// loadBackup set) does not exist. bReady is set only after every step has run.
    /// </summary>
    public bool LoadData(bool loadBackup = false, string strPath = "..\\data\\mapping.dat")
    {
        Debug.Log("------- [datamgr] load data ");

        // The path is chosen once for the existence check and again at each read. With loadBackup
        // true, every read uses data\backup.dat and strPath is ignored.
        if (DataFile.FileExists(loadBackup ? "..\\data\\backup.dat" : strPath))
        {
            if (loadBackup)
            {
                // The current version is the fallback, so a file without "version" leaves
                // curVersion unchanged.
                curVersion = DataFile.Load<string>("version", "..\\data\\backup.dat", curVersion);
            }
            else
            {
                
                curVersion = DataFile.Load<string>("version", strPath, curVersion);
            }

            runSettingData = new RunSettingData();
            if(loadBackup) {
                runSettingData = DataFile.Load<RunSettingData>("runsetting", "..\\data\\backup.dat");
            }
            else
            {
                runSettingData = DataFile.Load<RunSettingData>("runsetting", strPath);
            }
            
            // Run mode and start delay go to ButtonBase right after they are read.
            ButtonBase.Instance.OnSetRunMode(runSettingData.bStartRunMode);
            ButtonBase.Instance.OnSetDealyTime(runSettingData.DelayStart);

            serialCommData = new SerialCommSettingData();
            if (loadBackup)
            {
                serialCommData = DataFile.Load<SerialCommSettingData>("serialcommsetting", "..\\data\\backup.dat");
            }
            else
            {
                serialCommData = DataFile.Load<SerialCommSettingData>("serialcommsetting", strPath);
            }


            // Serial values reach CommPanel through its setters. OnSetRunSerialMode comes last,
            // after port, baud, start and end data, request, movie and ack values are all set.
            CommPanel.Instance.OnSetComPort(serialCommData.socketPort);
            CommPanel.Instance.OnSetBaudRate(serialCommData.socketBaud);

            CommPanel.Instance.OnSetStartData(serialCommData.startData);
            CommPanel.Instance.OnSetEndData(serialCommData.endData);
            CommPanel.Instance.OnSetRunStartData(serialCommData.startDataBool);
            CommPanel.Instance.OnSetRequestData(serialCommData.requestSocketData);
            CommPanel.Instance.OnSetRequestCmd(serialCommData.requestSocketCmd);
            CommPanel.Instance.OnSetMovieData(serialCommData.requestMovieData);
            CommPanel.Instance.OnSetMovieCmd(serialCommData.requestMovieCmd);
            CommPanel.Instance.OnSetAcktData(serialCommData.useAckBool);


            CommPanel.Instance.OnSetAckEndtData(serialCommData.useAckEndBool);
            // The ack texts go straight into the same input fields SaveData reads them from.
            CommPanel.Instance.inputAckEndData.text = serialCommData.dataAckEnd;

            CommPanel.Instance.OnSetAckStartData(serialCommData.useAckStartBool);
            CommPanel.Instance.inputAckStartData.text = serialCommData.dataAckStart;
            CommPanel.Instance.OnSetRunSerialMode(serialCommData.bStartCommMode);

            commSettingData = new CommSettingData();

            if (loadBackup)
            {
                commSettingData = DataFile.Load<CommSettingData>("commsetting", "..\\data\\backup.dat");
            }
            else
            {
                commSettingData = DataFile.Load<CommSettingData>("commsetting", strPath);
            }
            // The network movie count, names and paths are plain field assignments. The two path
            // labels are updated only when they exist.
            CommPanel.Instance.OnSetServerIP(commSettingData.serverIP);
            CommPanel.Instance.OnSetServerPort(commSettingData.serverPort);
            CommPanel.Instance.OnSetPlayerName(commSettingData.playerName);
            CommPanel.Instance.OnSetRunMode(commSettingData.bStartCommMode);
            CommPanel.Instance.OnSetMovieSynched(commSettingData.isMovieSynched);
            CommPanel.Instance.netMovieCount = commSettingData.netMovieCount;
            CommPanel.Instance.movieName1 = commSettingData.movieName1;
            CommPanel.Instance.movieFullpath1 = commSettingData.movieFullpath1;
            CommPanel.Instance.movieName2 = commSettingData.movieName2;
            CommPanel.Instance.movieFullpath2 = commSettingData.movieFullpath2;
            if (CommPanel.Instance.txtPathNetFileName1)
            {
                CommPanel.Instance.txtPathNetFileName1.text = commSettingData.movieFullpath1;
            }
            if (CommPanel.Instance.txtPathNetFileName2)
            {
                CommPanel.Instance.txtPathNetFileName2.text = commSettingData.movieFullpath2;
            }
            CommPanel.Instance.OnSetKeyInputMode(commSettingData.bStartKeyCommMode);
            CommPanel.Instance.inputKey1.text = commSettingData.keyPlay;
            CommPanel.Instance.inputKey2.text = commSettingData.keyPausePlay;
            CommPanel.Instance.inputKey3.text = commSettingData.keyStop;

            if (loadBackup)
            {
               
                // Missing latency keys load as 0 here, unlike the field initialisers. The values
                // then go to CommPanel's latency setters.
                minLatecy = DataFile.Load<int>("minlatency", "..\\data\\backup.dat", 0);
                maxLatency = DataFile.Load<int>("maxletency", "..\\data\\backup.dat", 0);
                interporLatency = DataFile.Load<float>("latencyinterpo", "..\\data\\backup.dat", 0);
            }
            else
            {
                minLatecy = DataFile.Load<int>("minlatency", strPath, 0);
                maxLatency = DataFile.Load<int>("maxletency", strPath, 0);
                interporLatency = DataFile.Load<float>("latencyinterpo", strPath, 0);
            }
            CommPanel.Instance.OnSetLatencyMin(minLatecy);
            CommPanel.Instance.OnSetLatencyMax(maxLatency);
            CommPanel.Instance.OnSetLatencyinterpo(interporLatency);

           

            sceenData = new SceenData();
            if (loadBackup)
            {
                 
                sceenData = DataFile.Load<SceenData>("scene", "..\\data\\backup.dat");
            }
            else
            {
               
                sceenData = DataFile.Load<SceenData>("scene", strPath);
            }

            // The layout is applied to MP_MultiScreen and ScreenManager2 before the resolution
            // branch.
            MP_MultiScreen.Instance.layout = (MP_MultiScreen.ScreenLayout)sceenData.layoutIndex;
            ScreenManager2.Instance.OnSetLayout(sceenData.layoutIndex);
            // With a custom resolution, the stored size and position are applied, the four inputs
            // are locked and custom mode is switched on. Otherwise the stored resolution index is
            // used and custom mode is switched off. Both branches copy the custom size and
            // position into the inputs, so those values are still shown when custom mode is turned
            // on later.
            if (sceenData.usingCustomResolution)
            {
                ScreenManager2.Instance.usingCustomResolution = sceenData.usingCustomResolution;
                ScreenManager2.Instance.customWidth = sceenData.customWidth;
                ScreenManager2.Instance.customHeight = sceenData.customHeight;
                ScreenManager2.Instance.inputWidth.text = sceenData.customWidth.ToString();
                ScreenManager2.Instance.inputHeight.text = sceenData.customHeight.ToString();
                ScreenManager2.Instance.customX = sceenData.customX;
                ScreenManager2.Instance.customY = sceenData.customY;
                ScreenManager2.Instance.inputX.text = sceenData.customX.ToString();
                ScreenManager2.Instance.inputY.text = sceenData.customY.ToString();
                ScreenManager2.Instance.OnSetCustomTop(sceenData.bAllwaysTop);

                ScreenManager2.Instance.inputWidth.interactable = false;
                ScreenManager2.Instance.inputHeight.interactable = false;
                ScreenManager2.Instance.inputX.interactable = false;
                ScreenManager2.Instance.inputY.interactable = false;
                ScreenManager2.Instance.OnSetCustomResolution(true);
            }
            else
            {
                MP_MultiScreen.Instance.screen_reslotion = (MP_MultiScreen.ScreenResolution)sceenData.resolutionIndex;
                ScreenManager2.Instance.OnSetResolution(sceenData.resolutionIndex);
                ScreenManager2.Instance.OnSetCustomResolution(false);
                ScreenManager2.Instance.customWidth = sceenData.customWidth;
                ScreenManager2.Instance.customHeight = sceenData.customHeight;
                ScreenManager2.Instance.inputWidth.text = sceenData.customWidth.ToString();
                ScreenManager2.Instance.inputHeight.text = sceenData.customHeight.ToString();
                ScreenManager2.Instance.customX = sceenData.customX;
                ScreenManager2.Instance.customY = sceenData.customY;
                ScreenManager2.Instance.inputX.text = sceenData.customX.ToString();
                ScreenManager2.Instance.inputY.text = sceenData.customY.ToString();
                ScreenManager2.Instance.OnSetCustomTop(sceenData.bAllwaysTop);

            }

            MP_MultiScreen.Instance.blend_count = (MP_MultiScreen.BlendLevel)sceenData.blendCount;
            ScreenManager2.Instance.bLoadFolderMovie = sceenData.bLoadFolder;
            // curScreenType is set here and decides which branch below starts the content.
            ScreenManager2.Instance.curScreenType = (ScreenType)sceenData.screentype;

            // strNDIName is read before the type branches because the NDI branch passes it to
            // ScreenManager2.
            if(loadBackup)
            {
                strNDIName = DataFile.Load<string>("strNDIName", "..\\data\\backup.dat", strNDIName);
            }
            else
            {
                strNDIName = DataFile.Load<string>("strNDIName", strPath, strNDIName);
            }
           



            // At this point isLoopMovie still holds its value from before this load. The stored
            // value is applied to the same switch after the "loopmovie" key is read further down.
            ScreenManager2.Instance.switchMovieLoop.IsOn = isLoopMovie;

            // Network mode in CommPanel, together with synced movies and a non-empty first path in
            // the loaded comm settings, loads the first network movie whatever the saved screen
            // type is, and the type branches are skipped. CommPanel.bStartCommMode is read after
            // OnSetRunMode was given the stored value.
            if (CommPanel.Instance.bStartCommMode && Instance.commSettingData.isMovieSynched && Instance.commSettingData.movieFullpath1 != "")
            {
                ScreenManager2.Instance.using4KApi = sceenData.using4KApi;
                // using4KApi picks one of ActorVideoControl's two video APIs, and the two switches
                // are always set opposite to each other.
                if (ScreenManager2.Instance.using4KApi)
                {
                    ScreenManager2.Instance.switch4KMore.IsOn = true;
                    ScreenManager2.Instance.switch4KLess.IsOn = false;
                    ActorVideoControl.Instance.OnSetVideoApiForDirectShow();
                }
                else
                {
                    ScreenManager2.Instance.switch4KMore.IsOn = false;
                    ScreenManager2.Instance.switch4KLess.IsOn = true;
                    ActorVideoControl.Instance.OnSetVideoApiForWindow();
                }

                ScreenManager2.Instance.bLoadMovie = true;
                ScreenManager2.Instance.mediapath = MappingDataManager.Instance.commSettingData.movieFullpath1;
                ScreenManager2.Instance.OnSetVideFile();

            }
            else
            {
                // The 4K switch and video API are set only for the Movie type, or in the sync
                // branch above. Other types leave using4KApi unchanged.
                if (ScreenManager2.Instance.curScreenType == ScreenType.Movie)
                {
                    ScreenManager2.Instance.OnSetMovieScreen();


                    ScreenManager2.Instance.using4KApi = sceenData.using4KApi;
                    if (ScreenManager2.Instance.using4KApi)
                    {
                        ScreenManager2.Instance.switch4KMore.IsOn = true;
                        ScreenManager2.Instance.switch4KLess.IsOn = false;
                        ActorVideoControl.Instance.OnSetVideoApiForDirectShow();
                    }
                    else
                    {
                        ScreenManager2.Instance.switch4KMore.IsOn = false;
                        ScreenManager2.Instance.switch4KLess.IsOn = true;
                        ActorVideoControl.Instance.OnSetVideoApiForWindow();
                    }


                    // Folder mode loads the folder's movies; otherwise the single saved media path
                    // is loaded with the saved loadMovie flag. Capture of every kind is stopped
                    // afterwards.
                    if (ScreenManager2.Instance.bLoadFolderMovie)
                    {
                        ScreenManager2.Instance.OnSetMovieFolderStatus(true);
                        ScreenManager2.Instance.LoadFolderMovie();
                    }
                    else
                    {
                        ScreenManager2.Instance.bLoadMovie = sceenData.loadMovie;
                        ScreenManager2.Instance.mediapath = sceenData.mediaName;
                        ScreenManager2.Instance.OnSetVideFile();
                    }
                    MP_MultiScreen.Instance.OnStopAllCapture();

                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Desktop)
                {
                    // Desktop and Window start capture for their own type, apply their saved
                    // source (desktop indexes or window name) and stop the other capture type.
                    // Web, Youtube, Player, Spout and NDI stop both capture types.
                    ScreenManager2.Instance.OnSeDesktopScreen();
                    MP_MultiScreen.Instance.OnStartCaptureType(ScreenManager2.Instance.curScreenType);

                    ScreenManager2.Instance.OnSetDesktopIndex(sceenData.desktopIndex1, sceenData.desktopIndex2);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);

                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Web)
                {
                    ScreenManager2.Instance.OnSetWebScreen();
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);
                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Youtube)
                {
                    ScreenManager2.Instance.OnSetYoutubeScreen();
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);
                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Player)
                {
                    ScreenManager2.Instance.OnSetPlayerScreen();
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);
                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Window)
                {
                    ScreenManager2.Instance.OnSetWindowScreen();
                    MP_MultiScreen.Instance.OnStartCaptureType(ScreenManager2.Instance.curScreenType);

                    ScreenManager2.Instance.OnSetWindowName(sceenData.windowName);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);

                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.Spout)
                {
                    ScreenManager2.Instance.OnSetSpoutScreen();
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);
                }
                else if (ScreenManager2.Instance.curScreenType == ScreenType.NDI)
                {
                    ScreenManager2.Instance.OnSetNDIScreen();
                    ScreenManager2.Instance.OnSetNDIName( Instance.strNDIName);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Window);
                    MP_MultiScreen.Instance.OnStopCapture(ScreenType.Desktop);
                }
            }
            

         
            // The loop, album and wait-movie values use the current values as fallbacks, so
            // missing keys leave them unchanged. Each one is then shown on its ScreenManager2
            // control.
            if (loadBackup)
            {
                isLoopMovie= DataFile.Load<bool>("loopmovie", "..\\data\\backup.dat", isLoopMovie);
            }
            else
            {
                isLoopMovie = DataFile.Load<bool>("loopmovie", strPath, isLoopMovie);
            }
             
            ScreenManager2.Instance.switchMovieLoop.IsOn = isLoopMovie;

            if (loadBackup)
            {
                bLoadAlnbum = DataFile.Load<bool>("bLoadAlnbum", "..\\data\\backup.dat", bLoadAlnbum);
            }
            else
            {
                bLoadAlnbum = DataFile.Load<bool>("bLoadAlnbum", strPath, bLoadAlnbum);
            }

            ScreenManager2.Instance.switchFolderAlbum.IsOn = bLoadAlnbum;
            if(loadBackup)
            {
                isWaitMovie = DataFile.Load<bool>("isWaitMovie", "..\\data\\backup.dat", isWaitMovie);
                waitMmediaName = DataFile.Load<string>("waitMmediaName", "..\\data\\backup.dat", waitMmediaName);
            }
            else
            {
                isWaitMovie = DataFile.Load<bool>("isWaitMovie", strPath, isWaitMovie);
                waitMmediaName = DataFile.Load<string>("waitMmediaName", strPath, waitMmediaName);
            }
            
            ScreenManager2.Instance.switchWaitMovie.IsOn = isWaitMovie;
            ScreenManager2.Instance.txtWaitMoviename.text = waitMmediaName;

            // The wait video is opened only when it is enabled and a name was stored.
            if (isWaitMovie && waitMmediaName != "")
            {
                ScreenManager2.Instance.OnOpenWaitVideoFile(waitMmediaName);
            }


            arrangeData = new ArrangeSettingData();
            if(loadBackup)
            {
                arrangeData = DataFile.Load<ArrangeSettingData>("arrangesetting", "..\\data\\backup.dat");
            }
            else
            {
                arrangeData = DataFile.Load<ArrangeSettingData>("arrangesetting", strPath);
            }
            
    
            // The window placement is applied before the content placement; both come from the one
            // "arrangesetting" entry.
            ArrangeController.Instance.OnSetArrangeDataWin(arrangeData.posWinX, arrangeData.posWinY, arrangeData.scaleWinX, arrangeData.scaleWinY);
            ArrangeController.Instance.OnSetArrangeData(arrangeData.posX, arrangeData.posY, arrangeData.scaleX, arrangeData.scaleY);

            // 창모드 코너, 화면갯수 제한 문제 해결 
            if (ScreenManager2.Instance.curScreenType == ScreenType.Window)
            {
                // Window type gets ArrangeController's window resource, and every other type,
                // Desktop included, gets the movie one.
                ArrangeController.Instance.OnSetWindowResource();

            }
            else
            {
                ArrangeController.Instance.OnSetMovieResource();
            }
            


            // ROWS and COLUMNS are read without a fallback. COLUMNS is then passed to
            // LayoutColumnControl.
            if (loadBackup)
            {
                MP_MultiScreen.Instance.ROWS = DataFile.Load<int>("rowcount", "..\\data\\backup.dat");
                MP_MultiScreen.Instance.COLUMNS = DataFile.Load<int>("colcount", "..\\data\\backup.dat");
            }
            else
            {
                MP_MultiScreen.Instance.ROWS = DataFile.Load<int>("rowcount", strPath);
                MP_MultiScreen.Instance.COLUMNS = DataFile.Load<int>("colcount", strPath);
            }
            
            LayoutColumnControl.Instance.OnSetColumn(MP_MultiScreen.Instance.COLUMNS);

          

            // "screencount" sets both the array size and the keys read. A count of 3 reads
            // screengrid0, screengrid1 and screengrid2 in that order and passes all three to
            // MP_MultiScreen.OnApplyGridDatas.
            int screenCount = 0;

            if (loadBackup)
            {
                screenCount = DataFile.Load<int>("screencount", "..\\data\\backup.dat");
            }
            else
            {
                screenCount = DataFile.Load<int>("screencount", strPath);
            }


                // A count of 0 gives an empty array that is still passed on. A negative count
                // makes the array allocation throw, so bReady stays as it was.
                screenGridDatas = new ScreenGridData[screenCount];

            for (int i = 0; i < screenCount; i++)
            {
                if (loadBackup)
                {
                    screenGridDatas[i] = DataFile.Load<ScreenGridData>("screengrid" + i, "..\\data\\backup.dat");
                }
                else
                {
                    screenGridDatas[i] = DataFile.Load<ScreenGridData>("screengrid" + i, strPath);
                }
                
            }
            MP_MultiScreen.Instance.OnApplyGridDatas(screenGridDatas);

            if (loadBackup)
            {
               // The mask arrays fall back to the arrays already in memory, so a file without them
               // keeps the last ones loaded or saved.
               usingLoadMask = DataFile.Load<bool[]>("usingmasks", "..\\data\\backup.dat", usingLoadMask);
                loadMaskNames = DataFile.Load<string[]>("loadmasknames", "..\\data\\backup.dat", loadMaskNames);
                usingDrawMask = DataFile.Load<bool[]>("usingDrawMask", "..\\data\\backup.dat", usingDrawMask);
                loadDrawMaskNames = DataFile.Load<string[]>("loadDrawMaskNames", "..\\data\\backup.dat", loadDrawMaskNames);
            }
            else
            {
                usingLoadMask = DataFile.Load<bool[]>("usingmasks", strPath, usingLoadMask);
                loadMaskNames = DataFile.Load<string[]>("loadmasknames", strPath, loadMaskNames);
                usingDrawMask = DataFile.Load<bool[]>("usingDrawMask", strPath, usingDrawMask);
                loadDrawMaskNames = DataFile.Load<string[]>("loadDrawMaskNames", strPath, loadDrawMaskNames);
            }
            

            

            if (loadBackup)
            {
                fColorBrightness = DataFile.Load<float>("ColorBrightness", "..\\data\\backup.dat", 0);
                fColorContrast = DataFile.Load<float>("ColorContrast", "..\\data\\backup.dat", 0);
                fColorGamma = DataFile.Load<float>("ColorGamma", "..\\data\\backup.dat", 0);
                fColorLevel = DataFile.Load<float>("ColorLevel", "..\\data\\backup.dat", 0);
            }
            else
            {
                fColorBrightness = DataFile.Load<float>("ColorBrightness", strPath, 0);
                fColorContrast = DataFile.Load<float>("ColorContrast", strPath, 0);
                fColorGamma = DataFile.Load<float>("ColorGamma", strPath, 0);
                fColorLevel = DataFile.Load<float>("ColorLevel", strPath, 0);
            }
            // 불러온 활성 화면의 값과 전체 톤을 패널에 보인다.
            MP_MultiScreen.Instance.OnShowActiveScreen();
            // The global tone values are set and applied after the active screen is shown, so the
            // colour panel ends with the loaded global values.
            ColorAdjustSettings.Instance.OnSetColorProValue(fColorBrightness, fColorContrast, fColorGamma, fColorLevel);
            ColorAdjustSettings.Instance.OnApllyColorPro();
            

            if (loadBackup)
            {
                // A missing "MovieVolume" loads as 0, and that value is passed to
                // ActorVideoControl.
                fMovieVolume = DataFile.Load<float>("MovieVolume", "..\\data\\backup.dat", 0);
            }
            else
            {
                fMovieVolume = DataFile.Load<float>("MovieVolume", strPath, 0);
            }

            ActorVideoControl.Instance.OnSetMovieVolume(fMovieVolume);

            Debug.Log(".... load completed usingBackupFile :" + usingBackupFile);

            bReady = true;
            return true;
        }

        return false;
    }
}
