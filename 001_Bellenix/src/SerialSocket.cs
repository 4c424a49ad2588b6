/*
 * Bridges serial ports to video playback. StartSerialSocket opens every port in strComPort, sends
 * the configured end signal and starts ReadThread, which reads bytes from the first port on a
 * background thread. Received values are looked up in socketData, and the matching socketCmd is
 * mapped through movieCmd to a file in movieData. The resulting commands go as strings into a
 * concurrent queue, which Update drains one item per frame on the main thread, driving
 * ActorVideoControl, screen fades and optional acknowledgements. Outgoing bytes are wrapped
 * between the startData and endData bytes and written to every open port.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 시리얼 포트로 유니티로 들어오는  01로 시작 03로 끝나는  데이타를 receive 한다 
/// </summary>
public class SerialSocket : MonoBehaviour
{
	/// <summary>
	/// startDataBool selects framed reading (wait for the startData byte, take the byte before
	/// endData) or treating each received byte as a command value. startData and endData are hex
	/// strings parsed with NumberStyles.HexNumber on both send and receive.
	/// </summary>
	[Header (">시작및 종료 데이타 ")]
	public bool startDataBool;
	public string startData;
	public string endData;

	[Tooltip("입력 hex를 10진수로 변환해서 인덱스얻기")]
	[Header (">시리얼 통신에서 들어오는 데이타")]
	public string[] socketData;

	public string[] socketCmd;

	/// <summary>
	/// movieData and movieCmd are parallel too: the trimmed movieCmd entry equal to a command gives
	/// the index of the file name in movieData, resolved under the movie folder of the current
	/// directory.
	/// </summary>
	public string[] movieData;

	public string[] movieCmd;

	//unity 서 SerailPort SendMessage를 위한 변수 들
	[Header (">스레드 가동")]
	[SerializeField]
	private bool m_bRunThread = true;

	public int baudRate = 9600;
	[Header (">전송메세지 판단")]
	public int sendMsg = -1;

	long m_lLastSensorInputTime;
	long m_lInputDuration;

	public float movieSpeed = 1f;

	public bool playNotSocket;
	[Tooltip("포트 설정")]
	public string[] strComPort;
	/// <summary>
	/// One port per strComPort entry; sends go to all of them, but ReadThread reads only stream[0].
	/// </summary>
	SerialPort[] stream;
	public static SerialSocket Instance;

	/// <summary>
	/// Filled by ReadThread and drained by ProcessQueue; both queues are shared across the two
	/// threads, so they are concurrent queues.
	/// </summary>
	ConcurrentQueue<string> queue = new ConcurrentQueue<string>();
	ConcurrentQueue<int> queueIdx = new ConcurrentQueue<int>();
	/// <summary>
	/// Written by ReadThread and shown by ProcessQueue when it dequeues "log".
	/// </summary>
	public string strLogData = "";
	/// <summary>
	/// Set by OnProcessCmd on the read thread and opened by ProcessQueue when it handles "play".
	/// </summary>
	string moviePath = "";

	bool isSend;
	float fcool;

	public void InitializeSingleton()
	{
		Instance = this;
	}

	public void InitStart()
	{
	}

	void Awake()
    {
		InitializeSingleton();
	}

	private void Start()
	{
		InitStart();
	}

	/// <summary>
	/// 시리얼 포트로 부터 데이타 받기 시작
	/// </summary>
	public  void StartSerialSocket()
	{
     
        // Opens every configured port; if any port fails to open, the ports already open are closed,
        // the method returns and the read thread is never started.
        stream = new SerialPort[strComPort.Length];
        int nIdx = 0;
        m_bRunThread = true;
        for (nIdx = 0; nIdx < strComPort.Length; nIdx++)
        {
            // The \\.\ prefix is the Windows device path form, which also reaches port names
            // beyond COM9. Each port uses 8 data bits, no parity and one stop bit at baudRate.
            stream[nIdx] = new SerialPort("\\\\.\\" + strComPort[nIdx],
                    baudRate, Parity.None, 8, StopBits.One);
            try
            {
                Debug.Log("Open Sream");
                stream[nIdx].Open();
                // With a 100 ms read timeout, ReadByte in ReadThread throws when no byte arrives;
                // the catch there swallows it and the loop rechecks m_bRunThread.
                stream[nIdx].ReadTimeout = 100;
            }
            catch (Exception e)
            {
                Debug.Log("Error opening port " + e);
                MP_MultiScreen.Instance.showInfor( "Error opening port " + e,true);
                CommPanel.Instance.OnDisConnectedSerial();
                StopSerialSocket();
                return;
            }

        }
        CommPanel.Instance.OnConnectedSerial();
        // Sent only after all ports have opened, so the end signal goes to each of them before
        // reading starts.
        OnSendEndData();
        // Start read thread
        new System.Threading.Thread(ReadThread).Start();
	}

	/// <summary>
	/// 시리얼 포트 수신 데이타 읽기 종료
	/// </summary>
	public void StopSerialSocket()
	{
		m_bRunThread = false;
		int nIdx = 0;
        if (stream != null)
        {
            for (nIdx = 0; nIdx < stream.Length; nIdx++)
            {
                if (stream[nIdx] != null && stream[nIdx].IsOpen)
                {
                    stream[nIdx].Close();
                }
            }
        }
	}

	/// <summary>
	/// 열린 모든 포트로 전송 메세지를 보낸다
	/// </summary>
	public void SendSocketData(byte data)
	{
        // stream must already exist, so StartSerialSocket has to run first; every port gets the
        // same payload byte.
        int i = 0;
        for (i = 0; i < stream.Length; i++)
        {
            SendMessage(stream[i], data);
        }
	}


	/// <summary>
	/// 유니티 메인에서 전송하는 로직
	/// </summary>
	private void SendMessage(SerialPort port,byte data)
	{
		if (port != null)
		{
			try
			{
				if (port.IsOpen)
				{
					// Three bytes go out: the startData byte, the payload, the endData byte.
					// Example: payload 5 gives start, 5, end. A parse or write failure is logged
					// and not rethrown.
					byte[] frame = new byte[3];

					frame[0] = byte.Parse(startData, System.Globalization.NumberStyles.HexNumber); 
					frame[1] = data;
					frame[2] = byte.Parse(endData, System.Globalization.NumberStyles.HexNumber); 


					port.Write(frame, 0, frame.Length);
					Debug.Log("Client sent his message : " + data + " should be received by server");
				}
			}
			catch (Exception err)
			{
				Debug.Log("Socket exception: " + err);
			}
		}
	}

    public void ProcessQueue()
    {
		// Adds frame time until more than one second has passed, then sets isSend and stops
		// counting.
		if (!isSend)
        {
			fcool += Time.deltaTime;
			if (fcool > 1f)
            {
				isSend = true;
            }
        
        }


		// Only one queued item is handled per frame, so a burst of commands is spread over several
		// Update calls.
		if (queue.TryDequeue(out string item))
		{
			if (item == "stop")
			{
				ActorVideoControl.Instance.OnMovieStop();
				OnMovieDefault();
				return;
			}
			if (item == "play")
			{
				int movieIdx = -1;
				// OnProcessCmd queues the index before its "play", so it pairs with this item; -1
				// remains when none was queued.
				if (queueIdx.Count > 0)
				{
					queueIdx.TryDequeue(out movieIdx);
				}

				// When useAckBool is set, the socketData value of that index is echoed back to
				// every port as an acknowledgement.
				if ((movieIdx!=-1) && MappingDataManager.Instance.serialCommData.useAckBool && (movieIdx < socketCmd.Length))
				{
					OnSendAckCmd(socketData[movieIdx]);
				}
				// A "play" while paused resumes the current movie instead of reopening moviePath;
				// while a movie is already playing it is ignored.
				if (ActorVideoControl.Instance._state == ActorVideoControl.PlaybackState.Pause)
				{
					ActorVideoControl.Instance.OnMovieUnPause();
					return;
				}
				if ((ActorVideoControl.Instance.GetPlayer() != null) && ActorVideoControl.Instance._state == ActorVideoControl.PlaybackState.Playing)
				{
					return;
				}


				MappingDataManager.Instance.isLoopMovie = false;
				ActorVideoControl.Instance.OpenVideoFile(moviePath, true);
				// Half a second after the file is opened the wait movie is stopped, the movie
				// played and the screen faded in.
				Invoke("OnDelayPlayMovie", 0.5f);
				return;
			}
			if (item == "pause")
			{
				ActorVideoControl.Instance.OnMoviePause();
				return;
			}


			if (item == "log")
			{
				CommPanel.Instance.OnShowReadData(strLogData);
			}

		}
    }

    private void Update()
    {
		ProcessQueue();
    }

	long getMilliseconds()
	{
		return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}


	private void OnApplicationQuit()
	{
		// Same shutdown as StopSerialSocket, run on quit so the read loop ends and the ports
		// close.
		m_bRunThread = false;

		int nIdx = 0;
		if (stream != null)
        {
            for (nIdx = 0; nIdx < stream.Length; nIdx++)
            {
                if (stream[nIdx] != null && stream[nIdx].IsOpen)
                {
                    stream[nIdx].Close();
                }
            }
        }
	}

	/// <summary>
	/// 수신 스레드: 시작 데이타와 종료 데이타 사이의 값을 읽어 명령을 처리한다
	/// </summary>
	private void ReadThread()
	{
		Debug.Log("Start ReadThread");
		int idx = 0;

		while (m_bRunThread)
		{
			ushort dataByte = 0;
			try
			{
				// Only the first port is read. ReadByte blocks up to ReadTimeout; a timeout or any
				// other exception falls to the empty catch and the loop continues.
				int received = (byte)stream[0].ReadByte();
                bool isStar = false;
				dataByte = (ushort)received;

                // Unframed mode: every byte is a command value. Example: with socketData
                // {"3","7"}, a byte 7 matches slot 1 and dispatches socketCmd[1]. Every slot
                // holding that value is dispatched, not only the first.
                if (!startDataBool)
				{

					Debug.Log("startDataBool2==" + startDataBool);
					isStar = true;
					Debug.Log("rxString22==" + dataByte);


					strLogData = "Data:" + dataByte.ToString();
					queue.Enqueue("log");

					for (idx = 0; idx < socketData.Length; idx++)
					{
						if (dataByte == Convert.ToInt32(socketData[idx]))
						{
							sendMsg = idx;

							string cmd = socketCmd[idx];
							Debug.Log("<color=green> sendMsg slot"+idx +   " value :"+ dataByte + " cmd :"+ cmd+"</color>");
							OnProcessCmd(cmd);
						}
					}
				}
				else
				{
					// Framed mode: bytes other than the start byte are dropped until the start
					// byte arrives.
					if (dataByte == int.Parse(startData, System.Globalization.NumberStyles.HexNumber))
					{
						Debug.Log("### startdata : rxString1==" + dataByte);
						Debug.Log("int.Parse(startData, System.Globalization.NumberStyles.HexNumber)==" + int.Parse(startData, System.Globalization.NumberStyles.HexNumber));
						isStar = true;  // 종료문자열이 나올때까지 읽어라
					}


					if (isStar)
					{
						// Reads until the end byte while keeping the previous byte in dataByte, so
						// the command value is the byte just before the end byte. Trace for start,
						// 4, 5, end: dataByte goes start, 4, 5; reading end matches 5 against
						// socketData, then dataByte becomes end and the loop exits.
						while (dataByte != int.Parse(endData, System.Globalization.NumberStyles.HexNumber))
						{
							Debug.Log("<color=yellow> rxString2==" + dataByte + " </color>");
							received = (byte)stream[0].ReadByte();
							if (received == int.Parse(endData, System.Globalization.NumberStyles.HexNumber))
							{
								//종료문자열이 나오면 참조
								Debug.Log("<color=yellow> ## enddata : num3==" + received + " data num2==" + dataByte + " </color>");

								strLogData = "Data:" + dataByte.ToString();
								queue.Enqueue("log");

								for (idx = 0; idx < socketData.Length; idx++)
								{
									if (dataByte == Convert.ToInt32(socketData[idx]))
									{
										sendMsg = idx;

										string cmd = socketCmd[idx];
										Debug.Log("<color=green> sendMsg slot" + idx + " value :" + dataByte + " cmd :" + cmd + "</color>");
										OnProcessCmd(cmd);

									}
								}
								dataByte = (ushort)received;
							}
							else
							{
								dataByte = (ushort)received;

							}
						}
						Debug.Log("<color=yellow> ==>loop end num2" + dataByte + " </color>");
					}
				}
			}

			catch (Exception)
			{
			}

		}

		Debug.Log("Stop ReadThread");
	}
	/// <summary>
	/// 엑셀데이타에서 동영상 cmd에 해당하는 주소를 가져옴
	/// </summary>
	public void OnProcessCmd(string cmd)
    {
		string movieDir = Environment.CurrentDirectory;
		 movieDir = movieDir + "\\movie\\";

		int findIdx = -1;

		// No break, so the last movieCmd entry equal to cmd wins; the entry is trimmed but
		// compared case-sensitively, unlike the stop and pause checks below.
		for (int j = 0; j < movieCmd.Length; j++)
        {
			if (movieCmd[j].Trim() == cmd)
			{
				findIdx = j;
			}
		}


		// stop or pause in any letter case is queued; if the same cmd also matches a movieCmd
		// entry, a "play" is queued after it.
		if (cmd.ToLower() == "stop")
        {
			queue.Enqueue("stop");
			Debug.Log("<color=green> OnProcessCmd stop " + findIdx + " moviePath :" + moviePath + " cmd:" + cmd + "</color>");
		}

		if (cmd.ToLower() == "pause")
		{
			queue.Enqueue("pause");
			Debug.Log("<color=green> OnProcessCmd stop " + findIdx + " moviePath :" + moviePath + " cmd:" + cmd + "</color>");
		}

		if (findIdx != -1)
		{
			moviePath = movieDir + movieData[findIdx];
			Debug.Log("<color=green> OnProcessCmd findIdx" + findIdx + " moviePath :" + moviePath + " cmd:" + cmd + "</color>");
			// The index goes in before its "play", so ProcessQueue never takes the "play" without it.
			if (findIdx < socketCmd.Length)
			{
				queueIdx.Enqueue(findIdx);
			}
			queue.Enqueue("play");
		}

	}


	/// <summary>
	/// Runs on the main thread through Invoke; the movie image fades to white over 0.5 s with
	/// DOColor.
	/// </summary>
	void OnDelayPlayMovie()
    {
		Debug.Log("<color=yellow>[serilsocket]  OnDelayPlayMovie </color>");

		if (MappingDataManager.Instance.isWaitMovie)
		{
			ScreenManager2.Instance.OnWaitMovieStop();
		}
		ActorVideoControl.Instance.OnMoviePlay();

		MP_MultiScreen.Instance.OnNetPlayRunMode();
		MP_MultiScreen.Instance.imgMovieCopy.imgRaw.DOColor(Color.white, 0.5f);
	}


	/// <summary>
	/// Returns the screen to ready mode: restarts the wait movie when one is used, otherwise fades
	/// the movie image to black over 0.3 s. Called on "stop" and after a movie ends.
	/// </summary>
	public void OnMovieDefault()
    {
		Debug.Log("<color=yellow>[serilsocket]  OnMovieDefault </color>");


		MP_MultiScreen.Instance.OnNetPlayReadyMode();

		if (MappingDataManager.Instance.isWaitMovie)
		{
			ScreenManager2.Instance.OnWaitMoviePlay();
		}
		else
		{
			MP_MultiScreen.Instance.imgMovieCopy.imgRaw.DOColor(Color.black, 0.3f);
		}
	}

	/// <summary>
	/// 동영상이 모두표시후 if엑셀데이타에 end가 있다면 해당 컴포넌트에 레드
	/// </summary>
    public void OnMoveEndForSerialComm()
    {
		// Runs after a movie finishes: resets the screen, then sends the socketData value of the
		// last socketCmd entry that trims to "end" to every port; nothing is sent if there is
		// none.
		Debug.Log("<color=yellow> OnMoveEndForSerialComm  </color>");
		OnMovieDefault();

		int findIdx = -1;

		for (int j = 0; j < socketCmd.Length; j++)
		{
			if (socketCmd[j].Trim() == "end")
			{
				findIdx = j;
			}
		}

		Debug.Log("<color=yellow> findindex :" + findIdx + " </color>");
		if (  findIdx != -1)
		{
			// The decimal string becomes hex text and is parsed back, giving the same number as a
			// byte: "17" becomes "11", then 0x11 = 17. Values above 255 make byte.Parse throw.
			int decValue = Convert.ToInt32(socketData[findIdx]);

			string hexValue = decValue.ToString("X");
			byte leftByte = byte.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
		
			SendSocketData(leftByte);
			Debug.Log("<color=yellow> find decValue:" + decValue + "  send hexValue:" + hexValue + "</color>");
		}
	}

	public void OnSendAckCmd(string strValue)
    {
		// strValue is a decimal string, sent as one framed byte to all ports through the same
		// decimal-to-hex-to-byte conversion.
		int decValue = Convert.ToInt32(strValue);

		string hexValue = decValue.ToString("X");
		byte leftByte = byte.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);

		SendSocketData(leftByte);

	}

	/// <summary>
	/// 앱시작할때  엑셀데이타에 end가 있다면 해당 컴포넌트에 레드신호 보냄
	/// </summary>
	public void OnSendEndData()
	{
		// Same lookup and send as OnMoveEndForSerialComm without resetting the screen;
		// StartSerialSocket calls it once the ports are open.
		int findIdx = -1;

		for (int j = 0; j < socketCmd.Length; j++)
		{
			if (socketCmd[j].Trim() == "end")
			{
				findIdx = j;
			}
		}

		Debug.Log("<color=yellow> OnSendEndData findindex :" + findIdx + " </color>");
		if (findIdx != -1)
		{
			int decValue = Convert.ToInt32(socketData[findIdx]);

			string hexValue = decValue.ToString("X");
			byte leftByte = byte.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);

			SendSocketData(leftByte);
		}
	}

}
