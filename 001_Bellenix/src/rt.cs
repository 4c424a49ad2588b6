using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

// 쇼 컨트롤 마스터 클라이언트 (CommPanel.serverIP:serverPort, TCP)
// 한 줄 텍스트: "PLAYREADY <플레이어이름>\n", "PLAYEND <플레이어이름>\n"
public class rt : MonoBehaviour
{
    public static rt Instance;

    TcpClient client;
    Task jobs = Task.CompletedTask;
    readonly object jobLock = new object();

    void Awake()
    {
        Instance = this;
    }

    public void StartClient()
    {
        string ip = CommPanel.Instance.serverIP;
        int port = CommPanel.Instance.serverPort;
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
            // 끊긴 연결이면 다시 연결 후 전송
            if (client == null || !client.Connected
                || (client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0))
            {
                Connect(ip, port);
            }
            byte[] data = Encoding.UTF8.GetBytes(line + "\n");
            client.GetStream().Write(data, 0, data.Length);
            Debug.Log("[rt] send : " + line);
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
                    Debug.Log("[rt] " + e.Message);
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
