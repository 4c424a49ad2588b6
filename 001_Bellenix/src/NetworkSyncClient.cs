using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

// 쇼 컨트롤 마스터 클라이언트 (CommPanel.serverIP:serverPort, TCP), 한 줄 텍스트 ("\n" 끝)
// 보냄: "PLAYREADY <플레이어이름>" (프리롤 끝), "PLAYEND <플레이어이름>" (영상 끝)
// 받음 (Update 에서 실행): "PLAYREADY" (프리롤 후 PLAYREADY 응답), "SYNC <마스터 시간 ms>",
//       "PAUSE <ms>" (멈춘 뒤 ms 후 다시 재생), "LOOP ON" / "LOOP OFF"; 그 밖의 줄은 로그만 남김
public class NetworkSyncClient : MonoBehaviour
{
    public static NetworkSyncClient Instance;

    TcpClient client;
    Task jobs = Task.CompletedTask;
    readonly object jobLock = new object();
    // 마스터가 보낸 줄 (읽기 스레드 -> Update)
    readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    // 마지막으로 연결을 맡긴 마스터 주소 (메인 스레드)
    string masterIp;
    int masterPort;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // 통신 모드 중 패널에서 주소가 바뀌면 새 마스터로 다시 연결
        if (CommPanel.Instance.bStartCommMode && Retarget())
        {
            StartClient();
        }
        while (lines.TryDequeue(out string line))
        {
            RunLine(line);
        }
    }

    void RunLine(string line)
    {
        ActorVideoControl video = ActorVideoControl.Instance;
        string[] words = line.Split(' ');
        double ms = 0;
        bool hasMs = words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ms);
        if (line == "PLAYREADY")
        {
            video.OnMoviePlayReady();
        }
        else if (words[0] == "SYNC" && hasMs)
        {
            video.OnSyncPlayerTime(ms);
        }
        else if (words[0] == "PAUSE" && hasMs)
        {
            video.OnSyncPlayerPauseTime((float)ms);
        }
        else if (line == "LOOP ON" || line == "LOOP OFF")
        {
            video.OnSetNetPLayLoop(line == "LOOP ON");
        }
        else
        {
            Debug.Log("[NetworkSyncClient] unknown line : " + line);
        }
    }

    // 패널의 주소를 연결할 마스터로 삼음. 바뀌었으면 true
    bool Retarget()
    {
        bool moved = masterIp != CommPanel.Instance.serverIP || masterPort != CommPanel.Instance.serverPort;
        masterIp = CommPanel.Instance.serverIP;
        masterPort = CommPanel.Instance.serverPort;
        return moved;
    }

    public void StartClient()
    {
        Retarget();
        string ip = masterIp;
        int port = masterPort;
        Run(() => Connect(ip, port));
    }

    public void StopClient()
    {
        Run(Close);
    }

    public void SendClientPlayReady()
    {
        SendLine("PLAYREADY " + CommPanel.Instance.serverPlayerName);
    }

    public void SendClientPlayEnd()
    {
        SendLine("PLAYEND " + CommPanel.Instance.serverPlayerName);
    }

    void SendLine(string line)
    {
        string ip = CommPanel.Instance.serverIP;
        int port = CommPanel.Instance.serverPort;
        Run(() =>
        {
            // 끊긴 연결이면 다시 연결 후 전송 (주소가 바뀌면 Update 가 이미 다시 연결함)
            if (client == null || !client.Connected)
            {
                Connect(ip, port);
            }
            byte[] data = Encoding.UTF8.GetBytes(line + "\n");
            client.GetStream().Write(data, 0, data.Length);
            Debug.Log("[NetworkSyncClient] send : " + line);
        });
    }

    // 백그라운드에서 순서대로 실행 (프레임 루프를 막지 않음)
    void Run(Action job)
    {
        lock (jobLock)
        {
            jobs = jobs.ContinueWith(_ =>
            {
                try
                {
                    job();
                }
                catch (Exception e)
                {
                    Debug.Log("[NetworkSyncClient] " + e.Message);
                    Close();
                }
            });
        }
    }

    void Connect(string ip, int port)
    {
        Close();
        client = new TcpClient();
        client.Connect(ip, port);
        TcpClient connected = client;
        new Thread(() => ReadLines(connected)) { IsBackground = true }.Start();
    }

    // 연결의 줄을 큐에 넣음. 마스터가 끊으면 그 연결을 닫음 (다음 전송이 다시 연결)
    void ReadLines(TcpClient from)
    {
        try
        {
            var reader = new StreamReader(from.GetStream(), Encoding.UTF8);
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                lines.Enqueue(line);
            }
        }
        catch (Exception)
        {
            // 닫히거나 끊긴 연결
        }
        Run(() =>
        {
            if (client == from)
            {
                Close();
            }
        });
    }

    void Close()
    {
        if (client != null)
        {
            client.Close();
            client = null;
        }
    }

    void OnApplicationQuit()
    {
        StopClient();
    }
}
