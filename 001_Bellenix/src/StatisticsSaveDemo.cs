/*
 * Allocates the statistics arrays in Awake, then in Start saves values with DataFile, reads them
 * back, and saves and reloads a results array, keeping the loaded values in public fields. Update
 * calls an empty hook each frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StatisticsSaveDemo : MonoBehaviour
{
    // 게임판별 플레이통계
    [Tooltip(">미션 통계")]
    public Mission_ResultStatistics[] mnissionStatisticsBackLogs;
    public Mission_ResultStatistics[] mnissionStatisticsBackLogsLoad;

    // 누적통계
    [Header(">누적 통계")]
    public const int countScore = 7; // 통계저장수치
    public float[] m_StatisticsTotalScore;
    public float[] m_StatisticsAvgScore;

    public void InitBackLogs()
    {
        // All 100 slots start null, so an entry must be created before its fields are set.
        mnissionStatisticsBackLogs = new Mission_ResultStatistics[100];
        mnissionStatisticsBackLogsLoad = new Mission_ResultStatistics[100];
        m_StatisticsTotalScore = new float[countScore];
        m_StatisticsAvgScore = new float[countScore];

    }

    void Awake()
    {
        InitBackLogs();
    }


    public int myValue;
    public int myKey1;
    public int myKey2;

    public void RunSaveLoadDemo()
    {

        // Save to the current default directory.
        // ファイルを保存
        DataFile.Save<int>("myInteger", 123); // いつもの場所
        // myKey1 and myKey2 share one file under ../data, apart from the default location of
        // myInteger.
        DataFile.Save<int>("myKey1", 123, "../data/myFile.es3");
        DataFile.Save<int>("myKey2", 123, "../data/myFile.es3");

        myValue = DataFile.Load<int>("myInteger"); // いつもの場所
        myKey1 = DataFile.Load<int>("myKey1", "../data/myFile.es3"); // MyFile.es3から読み込む
        myKey2 = DataFile.Load<int>("myKey2", "../data/myFile.es3"); // MyFile.es3から読み込む

        // Deleting after the load leaves myKey1 holding 123 in memory while the key leaves the
        // file.
        DataFile.DeleteKey("myKey1", "../data/myFile.es3");

        // Index 5 lies within the countScore slots, which run 0 to 6.
        m_StatisticsTotalScore[5] = 7;
        DataFile.Save<float[]>("myKeyArray1", m_StatisticsTotalScore);

        mnissionStatisticsBackLogs[0] = new Mission_ResultStatistics();

        mnissionStatisticsBackLogs[0].winGame = 2;
        DataFile.Save<Mission_ResultStatistics[]>("myclass1", mnissionStatisticsBackLogs);
        // The loaded copy goes into the second array, leaving mnissionStatisticsBackLogs as it
        // was.
        mnissionStatisticsBackLogsLoad = DataFile.Load<Mission_ResultStatistics[]>("myclass1");



    }

    void Start()
    {
        RunSaveLoadDemo();
    }

    public void OnUpdateEmpty()
    {

    }

    void Update()
    {
        OnUpdateEmpty();
    }
}
