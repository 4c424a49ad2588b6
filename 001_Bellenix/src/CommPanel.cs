using System.IO;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

// 통신 설정 패널: 시리얼(SerialSocket), 네트워크(NetworkSyncClient), 키 입력, 싱크 보정값
public class CommPanel : MonoBehaviour
{
    [Header(">시리얼 통신")]
    public bool bStartSerialMode;
    public string socketPort = "COM1";
    public int socketBaud = 9600;
    public bool startDataBool;
    public string startData = "01";
    public string endData = "03";
    public bool useAckBool;
    public bool useAckEndBool;
    public bool useAckStartBool;
    [Tooltip("쉼표/줄바꿈 구분 목록")]
    public string requestSocketData = "";
    public string requestSocketCmd = "";
    public string requestMovieData = "";
    public string requestMovieCmd = "";

    public Switch switchSerialMode;
    public InputField inputComPort;
    public InputField inputBaudRate;
    public InputField inputStartData;
    public InputField inputEndData;
    public Switch switchStartData;
    public InputField inputRequestData;
    public InputField inputRequestCmd;
    public InputField inputMovieData;
    public InputField inputMovieCmd;
    public Switch switchAck;
    public Switch switchAckEnd;
    public InputField inputAckEndData;
    public Switch switchAckStart;
    public InputField inputAckStartData;
    public Text txtSerialState;
    public Text txtReadData;

    [Header(">네트워크 통신")]
    public bool bStartCommMode;
    public string serverIP = "";
    public int serverPort;
    public string serverPlayerName = "";
    public Switch switchRunMode;
    public InputField inputServerIP;
    public InputField inputServerPort;
    public InputField inputPlayerName;

    [Header(">네트워크 영상 싱크")]
    public bool isMovieSynched;
    public int netMovieCount;
    public string movieName1 = "";
    public string movieFullpath1 = "";
    public string movieName2 = "";
    public string movieFullpath2 = "";
    public Switch switchMovieSynched;
    public Text txtPathNetFileName1;
    public Text txtPathNetFileName2;

    [Header(">키 입력")]
    public Switch keyinputModeSwitch;
    public InputField inputKey1;
    public InputField inputKey2;
    public InputField inputKey3;

    [Header(">클라이언트 싱크 보정")]
    public InputField inputLatencyMin;
    public InputField inputLatencyMax;
    public InputField inputLatencyInterpo;

    public static CommPanel Instance;
    void Awake()
    {
        Instance = this;
    }

    public void OnSetComPort(string port)
    {
        socketPort = port;
        inputComPort.text = port;
    }

    public void OnSetBaudRate(int baud)
    {
        socketBaud = baud;
        inputBaudRate.text = baud.ToString();
    }

    public void OnSetStartData(string data)
    {
        startData = data;
        inputStartData.text = data;
    }

    public void OnSetEndData(string data)
    {
        endData = data;
        inputEndData.text = data;
    }

    public void OnSetRunStartData(bool on)
    {
        startDataBool = on;
        switchStartData.IsOn = on;
    }

    public void OnSetRequestData(string data)
    {
        requestSocketData = data;
        inputRequestData.text = data;
    }

    public void OnSetRequestCmd(string cmd)
    {
        requestSocketCmd = cmd;
        inputRequestCmd.text = cmd;
    }

    public void OnSetMovieData(string data)
    {
        requestMovieData = data;
        inputMovieData.text = data;
    }

    public void OnSetMovieCmd(string cmd)
    {
        requestMovieCmd = cmd;
        inputMovieCmd.text = cmd;
    }

    public void OnSetAcktData(bool on)
    {
        useAckBool = on;
        MappingDataManager.Instance.serialCommData.useAckBool = on;
        switchAck.IsOn = on;
    }

    public void OnSetAckEndtData(bool on)
    {
        useAckEndBool = on;
        switchAckEnd.IsOn = on;
    }

    public void OnSetAckStartData(bool on)
    {
        useAckStartBool = on;
        switchAckStart.IsOn = on;
    }

    // 입력창의 표 -> SerialSocket 표 (인덱스로 서로 맞춰야 함)
    public void OnValueChangeRequestData()
    {
        requestSocketData = inputRequestData.text;
        SerialSocket.Instance.socketData = SplitTable(requestSocketData);
    }

    public void OnValueChangeRequestCmd()
    {
        requestSocketCmd = inputRequestCmd.text;
        SerialSocket.Instance.socketCmd = SplitTable(requestSocketCmd);
    }

    public void OnValueChangeMovieData()
    {
        requestMovieData = inputMovieData.text;
        SerialSocket.Instance.movieData = SplitTable(requestMovieData);
    }

    public void OnValueChangeMovieCmd()
    {
        requestMovieCmd = inputMovieCmd.text;
        SerialSocket.Instance.movieCmd = SplitTable(requestMovieCmd);
    }

    static string[] SplitTable(string text)
    {
        text = (text ?? "").Replace("\r", "").Trim();
        if (text == "")
        {
            return new string[0];
        }
        string[] items = text.Split(',', '\n', '\t');
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = items[i].Trim();
        }
        return items;
    }

    /// <summary>
    /// 시리얼 설정을 SerialSocket 에 넣고 포트를 연다 (false: 닫는다)
    /// </summary>
    public void OnSetRunSerialMode(bool on)
    {
        // 스위치 이벤트로 다시 들어와도 한 번만 열고 닫음
        bool changed = bStartSerialMode != on;
        bStartSerialMode = on;
        MappingDataManager.Instance.serialCommData.bStartCommMode = on;
        switchSerialMode.IsOn = on;
        if (!changed)
        {
            return;
        }

        if (on)
        {
            SerialSocket serial = SerialSocket.Instance;
            serial.strComPort = new string[] { socketPort };
            serial.baudRate = socketBaud;
            serial.startDataBool = startDataBool;
            serial.startData = startData;
            serial.endData = endData;
            OnValueChangeRequestData();
            OnValueChangeRequestCmd();
            OnValueChangeMovieData();
            OnValueChangeMovieCmd();
            serial.StartSerialSocket();
        }
        else
        {
            SerialSocket.Instance.StopSerialSocket();
            OnDisConnectedSerial();
        }
    }

    public void OnConnectedSerial()
    {
        txtSerialState.text = "Connected : " + socketPort;
    }

    public void OnDisConnectedSerial()
    {
        txtSerialState.text = "Disconnected";
    }

    public void OnShowReadData(string data)
    {
        txtReadData.text = data;
    }

    public void OnSetServerIP(string ip)
    {
        serverIP = ip;
        inputServerIP.text = ip;
    }

    public void OnSetServerPort(int port)
    {
        serverPort = port;
        inputServerPort.text = port.ToString();
    }

    public void OnSetPlayerName(string playerName)
    {
        serverPlayerName = playerName;
        inputPlayerName.text = playerName;
    }

    /// <summary>
    /// 네트워크 모드: 마스터 클라이언트(NetworkSyncClient) 시작/정지
    /// </summary>
    public void OnSetRunMode(bool on)
    {
        bool changed = bStartCommMode != on;
        bStartCommMode = on;
        MappingDataManager.Instance.commSettingData.bStartCommMode = on;
        switchRunMode.IsOn = on;
        if (!changed)
        {
            return;
        }

        if (on)
        {
            NetworkSyncClient.Instance.StartClient();
        }
        else
        {
            NetworkSyncClient.Instance.StopClient();
        }
    }

    // 네트워크 싱크 영상: 켜면 시작할 때 movieFullpath1 재생 (통신 모드일 때)
    public void OnSetMovieSynched(bool on)
    {
        isMovieSynched = on;
        switchMovieSynched.IsOn = on;
    }

    // 파일 브라우저가 고른 싱크 영상 경로
    public void OnOpenNetVideoFile1(string path)
    {
        movieFullpath1 = path;
        movieName1 = Path.GetFileName(path);
        txtPathNetFileName1.text = path;
    }

    public void OnOpenNetVideoFile2(string path)
    {
        movieFullpath2 = path;
        movieName2 = Path.GetFileName(path);
        txtPathNetFileName2.text = path;
    }

    public void OnSetKeyInputMode(bool on)
    {
        MappingDataManager.Instance.commSettingData.bStartKeyCommMode = on;
        keyinputModeSwitch.IsOn = on;
    }

    // 싱크 보정값: 저장값(MappingDataManager) 과 실제 사용값(ActorVideoControl)
    public void OnSetLatencyMin(int ms)
    {
        MappingDataManager.Instance.minLatecy = ms;
        ActorVideoControl.Instance._toleranceMinMs = ms;
        inputLatencyMin.text = ms.ToString();
    }

    public void OnSetLatencyMax(int ms)
    {
        MappingDataManager.Instance.maxLatency = ms;
        ActorVideoControl.Instance._toleranceMaxMs = ms;
        inputLatencyMax.text = ms.ToString();
    }

    public void OnSetLatencyinterpo(float v)
    {
        MappingDataManager.Instance.interporLatency = v;
        ActorVideoControl.Instance._toleranceIntepo = v;
        inputLatencyInterpo.text = v.ToString();
    }

    // 입력창(onEndEdit) 글자 -> 위 핸들러. 숫자가 아니면 값을 그대로 둔다
    public void OnSetBaudRate(string text) { int baud; if (int.TryParse(text, out baud)) OnSetBaudRate(baud); }
    public void OnSetServerPort(string text) { int port; if (int.TryParse(text, out port)) OnSetServerPort(port); }
    public void OnSetLatencyMin(string text) { int ms; if (int.TryParse(text, out ms)) OnSetLatencyMin(ms); }
    public void OnSetLatencyMax(string text) { int ms; if (int.TryParse(text, out ms)) OnSetLatencyMax(ms); }
    public void OnSetLatencyinterpo(string text) { float v; if (float.TryParse(text, out v)) OnSetLatencyinterpo(v); }
}
