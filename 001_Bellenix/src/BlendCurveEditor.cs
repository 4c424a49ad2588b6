/*
 * Edits four Bezier-smoothed blend curves, one LineChart for each edge way 0 to 3. Each curve is
 * turned into a 256-entry lookup table stored on a screen object held by MP_MultiScreen. Control
 * points come from a three-point gamma preset, from sampling or restoring a screen's saved curve,
 * or from the plus, minus, add and remove handlers. Those paths end in
 * OnRefreshChartForBlendingValueNew, which resamples the chosen chart into that way's charValues
 * list and, for detail edits, copies the chart's control points into that way's DataSets list. The
 * edit handlers then call update_gamma on the active screen. All routing is by the integer way,
 * each way owning one chart and one numbered pair of screen lists.
 */
using System.Collections.Generic;
using AwesomeCharts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour that owns the four edge charts. Methods take _edgeway 0..3 to choose
/// chart, chart2, chart3 or chart4. Any other value falls through every branch of the way switch,
/// so only the surrounding logging, popup hiding and trailing calls run.
/// </summary>
public class BlendCurveEditor : MonoBehaviour
{
    /// <summary>
    /// Charts are indexed by way: chart is way 0, chart2 way 1, chart3 way 2, chart4 way 3. Each is
    /// read and written only through DataSets[0], so every chart needs at least one data set before
    /// Start runs.
    /// </summary>
    [Tooltip("방향별 차트(left/right/top/bottom)")]
    public LineChart chart;
    public LineChart chart2;
    public LineChart chart3;
    public LineChart chart4;

    /// <summary>
    /// Shared by all four ways: OnAddEntryClick reads both fields whichever chart receives the new
    /// point.
    /// </summary>
    [InputBinding]
    public InputField xInputField;
    public InputField yInputField;

    /// <summary>
    /// Lookup table filled only by OnRefreshChartForBlendingValue from chart (way 0). The per-way
    /// tables the other methods write live on the screen objects, not here.
    /// </summary>
    [Header(">char value")]
    public List<Vector2> charValues;

    /// <summary>
    /// Working data of DrawBezierCurve: pointsToDraw holds the chart's raw Bezier control points,
    /// curveCount the number of cubic pieces they form, and drawingPoints the sampled points that
    /// each get a marker.
    /// </summary>
    [Header(">line drawing points")]
    public Vector2[] pointsToDraw;

    [Header(">curve count")]
    public int curveCount;

    [Header(">drawing points(start+ segment 10")]
    public List<Vector2> drawingPoints;

    /// <summary>
    /// Parent and template for the markers DrawBezierCurve spawns. objUI must carry a
    /// RectTransform, and prefabPoint must have one too.
    /// </summary>
    public GameObject objUI;
    public GameObject prefabPoint;

    /// <summary>
    /// Set in Awake, so if more than one component exists, the last one to wake is the one Instance
    /// refers to.
    /// </summary>
    public static BlendCurveEditor Instance;

    public void RegisterInstance()
    {
        // 싱글턴 인스턴스를 설정
        Instance = this;
    }

    /// <summary>
    /// Registering in Awake lets other objects use Instance from their own Start, since Unity runs
    /// the Awake calls of scene-loaded objects before any Start.
    /// </summary>
    private void Awake()
    {
        RegisterInstance();
    }

    /// <summary>
    /// Resets all four charts to the default curve, overwriting whatever entries the charts held
    /// before.
    /// </summary>
    private void Start()
    {
        InitDefaultCurves();
    }

    /// <summary>
    /// Gives every chart the same three points, (0,0), (128,178) and (255,255), with Bezier
    /// smoothing, so the middle sits above the straight diagonal, which would pass 128 at 128.
    /// Nothing is written to any screen here, so the screens' tables keep their old values until a
    /// refresh runs.
    /// </summary>
    public void InitDefaultCurves()
    {
        //graph 1
        LineDataSet chartSet = chart.GetChartData().DataSets[0];
        // UseBezier makes the chart build a Bezier curve from the points instead of straight
        // segments. The refresh methods sample that curve.
        chartSet.UseBezier = true;
        // Clearing first keeps repeated calls from stacking duplicate points.
        chartSet.Entries.Clear();

        chart.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
        chart.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, 178f));
        chart.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));

        chart.SetDirty();

        //graph 2
        LineDataSet chart2Set = chart2.GetChartData().DataSets[0];
        chart2Set.UseBezier = true;
        chart2Set.Entries.Clear();

        chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
        chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, 178f));
        chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));

        chart2.SetDirty();

        //graph 3
        LineDataSet chart3Set = chart3.GetChartData().DataSets[0];
        chart3Set.UseBezier = true;
        chart3Set.Entries.Clear();

        chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
        chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, 178f));
        chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));

        chart3.SetDirty();

        //graph 4
        LineDataSet chart4Set = chart4.GetChartData().DataSets[0];
        chart4Set.UseBezier = true;
        chart4Set.Entries.Clear();

        chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
        chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, 178f));
        chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));

        chart4.SetDirty();
    }

    /// <summary>
    /// Hides the value popup on all four charts, not only the one being edited. OnSetDetailGraph
    /// calls this before rebuilding, so a popup from an earlier selection is not left showing over
    /// the new points.
    /// </summary>
    public void OnClearDetailPopup()
    {
        chart.HideValuePopup();
        chart2.HideValuePopup();
        chart3.HideValuePopup();
        chart4.HideValuePopup();
    }

    /// <summary>
    ///     기본그래프 세팅(최초 edge/normal 그래프 3점 고정)
    /// </summary>
    public void OnSetBasicGraph(float _fscreenGamma = -1, int _edgeway = 0, int screen_id = 0, bool isSave = true)
    {
        // -1 means no gamma was passed. In that case the midpoint height comes from
        // MP_MultiScreen's stored gamma for this screen and way. Any other value is used as is,
        // even one outside 0..1.
        Debug.Log("<color=green> [graph]OnSetBasicGraph screen_id:" + screen_id + " isSave:" + isSave
                   + "| fscreenGamma :" + (_fscreenGamma).ToString() + " | edgeway :" + _edgeway + " |fscreenGamma: " + _fscreenGamma
                   + "</color>");
        // Only the chart of the given way is rebuilt, always with three points: ends fixed at
        // (0,0) and (255,255) and a midpoint at x 128 whose height falls as gamma rises.
        if (_edgeway == 0)
        {
            chart.GetChartData().DataSets[0].Entries.Clear();
            chart.SetDirty();

            chart.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
            if (_fscreenGamma != -1)
            {
                // Midpoint height is 255 × (1 − gamma), truncated toward zero by the int cast.
                // Gamma 0.3 gives 178.5 → 178, the same as the default curve; gamma 0 gives 255
                // and gamma 1 gives 0. Gamma above 1 gives a negative height, which the refresh
                // later clamps to 0 in the table.
                chart.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, (int) (255 * (1f - _fscreenGamma))));
            }
            else
            {
                // Same formula, but the gamma is read from MP_MultiScreen for the given screen_id
                // and way at call time.
                chart.GetChartData().DataSets[0]
                    .AddEntry(new LineEntry(128f,
                                            (int
                                                ) (255 *
                                                   (1f -
                                                    MP_MultiScreen.Instance.OnToolGetGammaByWay(screen_id, _edgeway)))));
            }

            chart.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));

            chart.SetDirty();
        }
        else if (_edgeway == 1)
        {
            chart2.GetChartData().DataSets[0].Entries.Clear();
            chart2.SetDirty();

            chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
            if (_fscreenGamma != -1)
            {
                chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, (int) (255 * (1f - _fscreenGamma))));
            }
            else
            {
                chart2.GetChartData().DataSets[0]
                    .AddEntry(new LineEntry(128f,
                                            (int
                                                ) (255 *
                                                   (1f -
                                                    MP_MultiScreen.Instance.OnToolGetGammaByWay(screen_id, _edgeway)))));
            }

            chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            chart2.SetDirty();
        }
        else if (_edgeway == 2)
        {
            chart3.GetChartData().DataSets[0].Entries.Clear();
            chart3.SetDirty();

            chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
            if (_fscreenGamma != -1)
            {
                chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, (int) (255 * (1f - _fscreenGamma))));
            }
            else
            {
                chart3.GetChartData().DataSets[0]
                    .AddEntry(new LineEntry(128f,
                                            (int
                                                ) (255 *
                                                   (1f -
                                                    MP_MultiScreen.Instance.OnToolGetGammaByWay(screen_id, _edgeway)))));
            }

            chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            chart3.SetDirty();
        }
        else if (_edgeway == 3)
        {
            chart4.GetChartData().DataSets[0].Entries.Clear();
            chart4.SetDirty();

            chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
            if (_fscreenGamma != -1)
            {
                chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(128f, (int) (255 * (1f - _fscreenGamma))));
            }
            else
            {
                chart4.GetChartData().DataSets[0]
                    .AddEntry(new LineEntry(128f,
                                            (int
                                                ) (255 *
                                                   (1f -
                                                    MP_MultiScreen.Instance.OnToolGetGammaByWay(screen_id, _edgeway)))));
            }

            chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            chart4.SetDirty();
        }

        // Saving regenerates this way's 256-entry table on the screen but passes isDetail false.
        // The screen's stored control points in its DataSets lists are left untouched, so a basic
        // preset does not overwrite a saved detail curve.
        if (isSave)
        {
            OnRefreshChartForBlendingValueNew(false, false, _edgeway, screen_id);
        }
    }

    /// <summary>
    /// Detailgraph 4점 조절
    /// </summary>
    public void OnSetDetailGraph(bool bFirst = true, int screenID = 0, int _edgeway = 0, bool isSave = true)
    {
        OnClearDetailPopup();

        Debug.Log("<color=red> [Detailgraph] OnSetDetailGraph bFirst : " + bFirst + " screenID :" + screenID +
                   " isSave:" + isSave + " | _edgeway :" + _edgeway + "</color>");

        if (_edgeway == 0)
        {
            // With bFirst, the control points are rebuilt by sampling the screen's existing table
            // for this way. Otherwise the points saved earlier by ScreenEntrySave are restored.
            if (bFirst)
            {
                LineDataSet chartSet = chart.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart.SetDirty();

                chart.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
                // The three loops add points at x 20 to 80, then 100 to 180, then 200 to 240, in
                // steps of 20. Together with both ends, the chart gets 14 points. Each height is
                // the table's y at index x, cast to int. The way's charValues list must therefore
                // hold at least 241 items; a full refresh leaves 256.
                for (int i = 20; i < 100; i += 20)
                {
                    chart.GetChartData().DataSets[0]
                        .AddEntry(new LineEntry(i,
                                                (int) (MP_MultiScreen.Instance.getScreenByID(screenID))
                                                .charValues[i].y));
                }

                for (int i = 100; i < 200; i += 20)
                {
                    chart.GetChartData().DataSets[0]
                        .AddEntry(new LineEntry(i,
                                                (int) (MP_MultiScreen.Instance.getScreenByID(screenID))
                                                .charValues[i].y));
                }

                for (int i = 200; i < 250; i += 20)
                {
                    chart.GetChartData().DataSets[0]
                        .AddEntry(new LineEntry(i,
                                                (int) (MP_MultiScreen.Instance.getScreenByID(screenID))
                                                .charValues[i].y));
                }

                // The last point is pinned to 255 rather than read from the table, matching the
                // value the refresh forces at index 255.
                chart.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            }
            else
            {
                // The chart is emptied before restoring, so the restored curve holds only the
                // saved points.
                LineDataSet chartSet = chart.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart.SetDirty();

                // Way 0 restores from the screen's DataSets, and ways 1 to 3 from DataSets2 to
                // DataSets4. Index 0 must already exist; ScreenEntrySave creates it the first time
                // a detail edit is saved for that way.
                LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screenID).DataSets[0];

                screenSet.UseBezier = true;
                // Entries are added in the order GetSortedEntries returns. ScreenEntrySave uses
                // the same call when saving, so saving and then restoring keeps the points in the
                // same order.
                var arrayEntry = screenSet.GetSortedEntries();
                for (int j = 0; j < arrayEntry.Count; j++)
                {
                    chart.GetChartData().DataSets[0].AddEntry(arrayEntry[j]);
                }
            }

            chart.SetDirty();
        }
        else if (_edgeway == 1)
        {
            //g2
            if (bFirst)
            {
                LineDataSet chartSet = chart2.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart2.SetDirty();

                chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
                for (int i = 20; i < 100; i += 20)
                {
                    chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues2[i].y));
                }

                for (int i = 100; i < 200; i += 20)
                {
                    chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues2[i].y));
                }

                for (int i = 200; i < 250; i += 20)
                {
                    chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues2[i].y));
                }

                chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            }
            else
            {
                LineDataSet chartSet = chart2.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart2.SetDirty();

                LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screenID).DataSets2[0];
                screenSet.UseBezier = true;
                var arrayEntry = screenSet.GetSortedEntries();
                for (int j = 0; j < arrayEntry.Count; j++)
                {
                    chart2.GetChartData().DataSets[0].AddEntry(arrayEntry[j]);
                }
            }

            chart2.SetDirty();
        }
        else if (_edgeway == 2)
        {
            if (bFirst)
            {
                LineDataSet chartSet = chart3.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart3.SetDirty();

                chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
                for (int i = 20; i < 100; i += 20)
                {
                    chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues3[i].y));
                }

                for (int i = 100; i < 200; i += 20)
                {
                    chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues3[i].y));
                }

                for (int i = 200; i < 250; i += 20)
                {
                    chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(i,
                                                                             (int) (MP_MultiScreen.Instance
                                                                                 .getScreenByID(screenID))
                                                                             .charValues3[i].y));
                }

                chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            }
            else
            {
                LineDataSet chartSet = chart3.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart3.SetDirty();

                LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screenID).DataSets3[0];
                screenSet.UseBezier = true;
                var arrayEntry = screenSet.GetSortedEntries();
                for (int j = 0; j < arrayEntry.Count; j++)
                {
                    chart3.GetChartData().DataSets[0].AddEntry(arrayEntry[j]);
                }
            }

            chart3.SetDirty();
        }
        else if (_edgeway == 3)
        {
            //gr4
            if (bFirst)
            {
                LineDataSet chartSet = chart4.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart4.SetDirty();

                chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(0f, 0f));
                for (int i = 20; i < 100; i += 20)
                {
                    chart4.GetChartData()
                        .DataSets[0].AddEntry(new LineEntry(i, (int) MP_MultiScreen.Instance.getScreenByID(screenID)
                                                               .charValues4[i].y));
                }

                for (int i = 100; i < 200; i += 20)
                {
                    chart4.GetChartData()
                        .DataSets[0].AddEntry(new LineEntry(i, (int) MP_MultiScreen.Instance.getScreenByID(screenID)
                                                               .charValues4[i].y));
                }

                for (int i = 200; i < 250; i += 20)
                {
                    chart4.GetChartData()
                        .DataSets[0].AddEntry(new LineEntry(i, (int) MP_MultiScreen.Instance.getScreenByID(screenID)
                                                               .charValues4[i].y));
                }

                chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(255, 255f));
            }
            else
            {
                LineDataSet chartSet = chart4.GetChartData().DataSets[0];
                chartSet.UseBezier = true;
                chartSet.Entries.Clear();

                chart4.SetDirty();

                LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screenID).DataSets4[0];
                screenSet.UseBezier = true;
                var arrayEntry = screenSet.GetSortedEntries();
                for (int j = 0; j < arrayEntry.Count; j++)
                {
                    chart4.GetChartData().DataSets[0].AddEntry(arrayEntry[j]);
                }
            }

            chart4.SetDirty();
        }

        if (isSave)
        {
            // After a detail load, both flags are passed, so the table is rewritten and the
            // chart's points are also written back to the screen. On the restore path, that writes
            // back the points that were just loaded.
            OnRefreshChartForBlendingValueNew(true, true, _edgeway, screenID);
        }
    }

    /// <summary>
    ///     블랜딩 값으로 설정함.(chart edge chtart에서 전역으 값을 가르킴)
    /// </summary>
    public void OnRefreshChartForBlendingValueNew(bool isDetail = false, bool isEntryMove = false, int _edgeway = 0, int screen_id = 0)
    {
        // Turns the way's chart into a 256-entry lookup table on the given screen. For each
        // integer i from 0 to 255 it takes the chart's curve point for that position, rounds both
        // coordinates and clamps y to 0..255. The old list is cleared first, so a completed run
        // always leaves exactly 256 items.
        Debug.Log("[graph]OnRefreshChartForBlendingValueNew1  screen_id:" + screen_id + " | edgeway :" + _edgeway
                   + " |isDetail:" + isDetail + "| isEntryMove :" + isEntryMove);

        if (_edgeway == 0)
        {
            MP_MultiScreen.Instance.getScreenByID(screen_id).charValues.Clear();
            
            // 투명도는 0부터.
            
            for (int i = 0; i < 256; i++)
            {
                Vector2 vec = chart.CalculateCurvePointForPosition(i, 0);
                // Mathf.Round sends exact halves to the even neighbour: 127.5 becomes 128, and
                // 128.5 also becomes 128.
                vec.x = Mathf.Round(vec.x);
                vec.y = Mathf.Round(vec.y);
                
                // Clamping happens after rounding. A curve value of 255.4 rounds to 255 and stays;
                // 256.2 rounds to 256 and drops to 255; −0.6 rounds to −1 and is raised to 0.
                if (vec.y >= 255)
                {
                    vec.y = 255;
                }
                if (vec.y < 0)
                {
                    vec.y = 0;
                }
                
                // Index 255 is forced to 255 whatever the curve yields there, even if the last
                // control point was moved down with OnButtonMinus. Index 0 has no such rule and
                // keeps the curve's value.
                if (i == 255)
                {
                    vec.y = 255;
                }
                
                MP_MultiScreen.Instance.getScreenByID(screen_id).charValues.Add(vec);
            }
        }
        else if (_edgeway == 1)
        {
            // Way 1 also logs every sample, adding 256 log lines per refresh.
            Debug.Log("[graph]OnRefreshChartForBlendingValueNew2  screen_id:" + screen_id + " | edgeway :" + _edgeway);
            MP_MultiScreen.Instance.getScreenByID(screen_id).charValues2.Clear();
                
            for (int i = 0; i < 256; i++)
            {
                Vector2 vec = chart2.CalculateCurvePointForPosition(i, 0);
                Debug.Log("index:" + i + " x:" + vec.x + " y:" + vec.y);
                vec.x = Mathf.Round(vec.x);
                vec.y = Mathf.Round(vec.y);

                if (vec.y >= 255)
                {
                    vec.y = 255;
                }

                if (vec.y < 0)
                {
                    vec.y = 0;
                }

                if (i == 255)
                {
                    vec.y = 255;
                }

                MP_MultiScreen.Instance.getScreenByID(screen_id).charValues2.Add(vec);
            }
        }

        else if (_edgeway == 2)
        {
            MP_MultiScreen.Instance.getScreenByID(screen_id).charValues3.Clear();
            for (int i = 0; i < 256; i++)
            {
                Vector2 vec = chart3.CalculateCurvePointForPosition(i, 0);
                vec.x = Mathf.Round(vec.x);
                vec.y = Mathf.Round(vec.y);

                if (vec.y >= 255)
                {
                    vec.y = 255;
                }

                if (vec.y < 0)
                {
                    vec.y = 0;
                }

                if (i == 255)
                {
                    vec.y = 255;
                }

                MP_MultiScreen.Instance.getScreenByID(screen_id).charValues3.Add(vec);
            }
        }
        else if (_edgeway == 3)
        {
            MP_MultiScreen.Instance.getScreenByID(screen_id).charValues4.Clear();
            for (int i = 0; i < 256; i++)
            {
                Vector2 vec = chart4.CalculateCurvePointForPosition(i, 0);
                vec.x = Mathf.Round(vec.x);
                vec.y = Mathf.Round(vec.y);

                if (vec.y >= 255)
                {
                    vec.y = 255;
                }

                if (vec.y < 0)
                {
                    vec.y = 0;
                }

                if (i == 255)
                {
                    vec.y = 255;
                }

                MP_MultiScreen.Instance.getScreenByID(screen_id).charValues4.Add(vec);
            }
        }

        // Control points are saved only when both flags are true. Every caller in this class
        // passes the same value for both flags.
        if (isDetail)
        {
            if (isEntryMove)
            {
                ScreenEntrySave(_edgeway, screen_id);
            }
        }
    }

    /// <summary>
    /// Copies the chosen chart's current control points into the screen's list for that way:
    /// DataSets for way 0, DataSets2 to DataSets4 for ways 1 to 3. Only index 0 of that list is
    /// written, and it is cleared before each copy, so it ends up holding exactly the chart's
    /// entries.
    /// </summary>
    void ScreenEntrySave(int _edgeway, int screen_id)
    {
        if (_edgeway == 0) //left
        {
            // The first save for a screen and way creates the set; later saves reuse index 0.
            if (MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets.Count == 0)
            {
                MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets.Add(new LineDataSet());
            }

            LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets[0];
            screenSet.UseBezier = true;
            screenSet.Entries.Clear();

            LineDataSet chartSet = chart.GetChartData().DataSets[0];
            chartSet.UseBezier = true;
            var arrayEntry = chartSet.GetSortedEntries();
            for (int j = 0; j < arrayEntry.Count; j++)
            {
                screenSet.AddEntry(arrayEntry[j]);
            }
        }
        else if (_edgeway == 1) //top
        {
            if (MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets2.Count == 0)
            {
                MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets2.Add(new LineDataSet());
            }

            LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets2[0];
            screenSet.UseBezier = true;
            screenSet.Entries.Clear();

            LineDataSet chartSet = chart2.GetChartData().DataSets[0];
            chartSet.UseBezier = true;
            var arrayEntry = chartSet.GetSortedEntries();
            for (int j = 0; j < arrayEntry.Count; j++)
            {
                screenSet.AddEntry(arrayEntry[j]);
            }
        }
        else if (_edgeway == 2) //right
        {
            if (MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets3.Count == 0)
            {
                MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets3.Add(new LineDataSet());
            }

            LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets3[0];
            screenSet.UseBezier = true;
            screenSet.Entries.Clear();

            LineDataSet chartSet = chart3.GetChartData().DataSets[0];
            chartSet.UseBezier = true;
            var arrayEntry = chartSet.GetSortedEntries();
            for (int j = 0; j < arrayEntry.Count; j++)
            {
                screenSet.AddEntry(arrayEntry[j]);
            }
        }
        else if (_edgeway == 3) //bottom
        {
            if (MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets4.Count == 0)
            {
                MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets4.Add(new LineDataSet());
            }

            LineDataSet screenSet = MP_MultiScreen.Instance.getScreenByID(screen_id).DataSets4[0];
            screenSet.UseBezier = true;
            screenSet.Entries.Clear();

            LineDataSet chartSet = chart4.GetChartData().DataSets[0];
            chartSet.UseBezier = true;
            var arrayEntry = chartSet.GetSortedEntries();
            for (int j = 0; j < arrayEntry.Count; j++)
            {
                screenSet.AddEntry(arrayEntry[j]);
            }
        }
    }

    /// <summary>
    ///     조절점(chart  0:left 1:top , 2:right 3:bottom)
    /// </summary>

    public void OnButtonPlus(int _edgeway = 0)
    {
        // Raises the selected control point on the given way's chart by one. It then rebuilds the
        // table and saves the control points for the active screen. With nothing selected, nothing
        // changes apart from the trailing update_gamma call.
        if (_edgeway == 0)
        {
            if (chart.selLineEntryIndicator != null)
            {
                // The check rounds before adding. A value of 254.6 counts as 255 and is blocked,
                // while 254.4 counts as 254 and steps to 255.4. The table still tops out at 255
                // because the refresh clamps it.
                if (Mathf.Round(chart.selLineEntryIndicator.entry.Value) + 1 <= 255) //엔트리 값(Value)이 255이하일 때만 동작
                {
                    chart.selLineEntryIndicator.entry.Value += 1f;
                    // The popup is updated to the new value before the chart is marked for redraw.
                    chart.ChangeValuePopoup(chart.selLineEntryIndicator);
                    chart.SetDirty();

                    // These handlers always target the active screen, unlike the preset loaders,
                    // which take a screen id.
                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 1)
        {
            if (chart2.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart2.selLineEntryIndicator.entry.Value) + 1 <= 255) //엔트리 값(Value)이 255이하일 때만 동작
                {
                    chart2.selLineEntryIndicator.entry.Value += 1f;
                    chart2.ChangeValuePopoup(chart2.selLineEntryIndicator);
                    chart2.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 2)
        {
            if (chart3.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart3.selLineEntryIndicator.entry.Value) + 1 <= 255) //엔트리 값(Value)이 255이하일 때만 동작
                {
                    chart3.selLineEntryIndicator.entry.Value += 1f;
                    chart3.ChangeValuePopoup(chart3.selLineEntryIndicator);
                    chart3.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 3)
        {
            if (chart4.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart4.selLineEntryIndicator.entry.Value) + 1 <= 255) //엔트리 값(Value)이 255이하일 때만 동작
                {
                    chart4.selLineEntryIndicator.entry.Value += 1f;
                    chart4.ChangeValuePopoup(chart4.selLineEntryIndicator);
                    chart4.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }

        // Runs for the active screen every time: when no point was selected, when the step was
        // blocked, and for a way outside 0..3.
        MP_MultiScreen.Instance.getScreenByID(MP_MultiScreen.Instance.getActiveScreen().screen_id).update_gamma(0.65f, true, _edgeway);
    }

    /// <summary>
    ///     조절점(chart  0:left 1:top , 2:right 3:bottom)
    /// </summary>
    public void OnButtonMinus(int _edgeway = 0)
    {
        Debug.Log(">OnButtonMinus _edgeway:" + _edgeway);
        
        if (_edgeway == 0)
        {
            if (chart.selLineEntryIndicator != null)
            {
                // Mirror of the plus check: 0.4 rounds to 0 and is blocked, while 0.6 rounds to 1
                // and steps to −0.4, which the table then clamps to 0.
                if (Mathf.Round(chart.selLineEntryIndicator.entry.Value) - 1 >= 0) //엔트리 값(Value)이 0이상 일때만 동작
                {
                    chart.selLineEntryIndicator.entry.Value -= 1f;
                    chart.ChangeValuePopoup(chart.selLineEntryIndicator);
                    chart.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 1)
        {
            if (chart2.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart2.selLineEntryIndicator.entry.Value) - 1 >= 0) //엔트리 값(Value)이 0이상 일때만 동작
                {
                    chart2.selLineEntryIndicator.entry.Value -= 1f;
                    chart2.ChangeValuePopoup(chart2.selLineEntryIndicator);
                    chart2.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 2)
        {
            if (chart3.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart3.selLineEntryIndicator.entry.Value) - 1 >= 0) //엔트리 값(Value)이 0이상 일때만 동작
                {
                    chart3.selLineEntryIndicator.entry.Value -= 1f;
                    chart3.ChangeValuePopoup(chart3.selLineEntryIndicator);
                    chart3.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }
        else if (_edgeway == 3)
        {
            if (chart4.selLineEntryIndicator != null)
            {
                if (Mathf.Round(chart4.selLineEntryIndicator.entry.Value) - 1 >= 0) //엔트리 값(Value)이 0이상 일때만 동작
                {
                    chart4.selLineEntryIndicator.entry.Value -= 1f;
                    chart4.ChangeValuePopoup(chart4.selLineEntryIndicator);
                    chart4.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                      MP_MultiScreen.Instance.getActiveScreen().screen_id);
                    //적용
                }
            }
        }

        MP_MultiScreen.Instance.getScreenByID(MP_MultiScreen.Instance.getActiveScreen().screen_id).update_gamma(0.65f, true, _edgeway);
    }

    /// <summary>
    ///     조절점 추가(chart  0:left 1:top , 2:right 3:bottom);
    /// </summary>
    public void OnAddEntryClick(int _edgeway = 0)
    {
        // Adds a control point typed into the shared x and y fields to the given way's chart.
        // Points outside 0..255 on either axis are dropped without a message.
        if (_edgeway == 0)
        {
            // Empty or non-numeric text parses to 0. A blank field therefore passes the range
            // check and puts the point at 0 on that axis.
            int x = ParseInputField(xInputField.text);
            int y = ParseInputField(yInputField.text);

            if (x >= 0 && x <= 255 && y >= 0 && y <= 255) //입력 범위(x,y) 0~255으로 제한
            {
                chart.GetChartData().DataSets[0].AddEntry(new LineEntry(x, y));
                chart.SetDirty();

                OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                  MP_MultiScreen.Instance.getActiveScreen().screen_id);
                //적용
            }
        }
        else if (_edgeway == 1)
        {
            int x = ParseInputField(xInputField.text);
            int y = ParseInputField(yInputField.text);

            if (x >= 0 && x <= 255 && y >= 0 && y <= 255) //입력 범위(x,y) 0~255으로 제한
            {
                chart2.GetChartData().DataSets[0].AddEntry(new LineEntry(x, y));
                chart2.SetDirty();

                OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                  MP_MultiScreen.Instance.getActiveScreen().screen_id);
                //적용
            }
        }
        else if (_edgeway == 2)
        {
            int x = ParseInputField(xInputField.text);
            int y = ParseInputField(yInputField.text);

            if (x >= 0 && x <= 255 && y >= 0 && y <= 255) //입력 범위(x,y) 0~255으로 제한
            {
                chart3.GetChartData().DataSets[0].AddEntry(new LineEntry(x, y));
                chart3.SetDirty();

                OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                  MP_MultiScreen.Instance.getActiveScreen().screen_id);
                //적용
            }
        }
        else if (_edgeway == 3)
        {
            int x = ParseInputField(xInputField.text);
            int y = ParseInputField(yInputField.text);

            if (x >= 0 && x <= 255 && y >= 0 && y <= 255) //입력 범위(x,y) 0~255으로 제한
            {
                chart4.GetChartData().DataSets[0].AddEntry(new LineEntry(x, y));
                chart4.SetDirty();

                OnRefreshChartForBlendingValueNew(true, true, _edgeway,
                                                  MP_MultiScreen.Instance.getActiveScreen().screen_id);
                //적용
            }
        }

        // As in the plus and minus handlers, this runs even when the input was out of range and no
        // point was added.
        MP_MultiScreen.Instance.getScreenByID(MP_MultiScreen.Instance.getActiveScreen().screen_id).update_gamma(0.65f, true, _edgeway);
    }
    
    // 조절점 삭제(chart  0:left 1:top , 2:right 3:bottom)
    public void OnRemoveSelEntryClick(int _edgeway = 0)
    {
        // Removes the selected control point from the given way's chart. A point at position 0 or
        // 255 is refused with a message, and the early return also skips the trailing update_gamma
        // call. With no selection, a different message is shown.
        if (_edgeway == 0)
        {
            if (chart.selLineEntryIndicator != null)
            {
                LineDataSet chartSet = chart.GetChartData().DataSets[0];

                // Positions are compared exactly, so an end point is recognised only at exactly 0
                // or 255. Points placed by OnAddEntryClick have integer x and can match.
                if (chart.selLineEntryIndicator.entry.Position == 0 ||
                    chart.selLineEntryIndicator.entry.Position == 255)
                {
                    MP_MultiScreen.Instance.showInfor("The first and last points cannot be removed!", true);
                    return;
                }

                // 처음과 끝 조절점은 제외한 값으로.
                if (chartSet.Entries.Count > 3)
                {
                    // Removal only happens while more than three points remain, so a curve never
                    // drops below three points. At exactly three, the call does nothing and shows
                    // no message.
                    chartSet.RemoveEntry(chartSet.Entries.IndexOf(chart.selLineEntryIndicator.entry));
                    // Clearing the selection and hiding the popup keeps both from referring to the
                    // removed entry. A later plus, minus or remove needs a new selection first.
                    chart.selLineEntryIndicator = null;
                    if (chart.currentValuePopup != null)
                    {
                        chart.currentValuePopup.gameObject.SetActive(false);
                    }

                    chart.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway, MP_MultiScreen.Instance.getActiveScreen().screen_id); //적용
                }
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("please, select blend point!", true);
            }
        }
        else if (_edgeway == 1)
        {
            if (chart2.selLineEntryIndicator != null)
            {
                LineDataSet chartSet = chart2.GetChartData().DataSets[0];

                if (chart2.selLineEntryIndicator.entry.Position == 0 ||
                    chart2.selLineEntryIndicator.entry.Position == 255)
                {
                    MP_MultiScreen.Instance.showInfor("The first and last points cannot be removed!", true);
                    return;
                }

                if (chartSet.Entries.Count > 3) //처음과 끝 조절점은 제외한 값으로.
                {
                    chartSet.RemoveEntry(chartSet.Entries.IndexOf(chart2.selLineEntryIndicator.entry));
                    chart2.selLineEntryIndicator = null;
                    if (chart2.currentValuePopup != null)
                    {
                        chart2.currentValuePopup.gameObject.SetActive(false);
                    }

                    chart2.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway, MP_MultiScreen.Instance.getActiveScreen().screen_id); //적용
                }
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("please, select blend point!", true);
            }
        }
        else if (_edgeway == 2)
        {
            if (chart3.selLineEntryIndicator != null)
            {
                LineDataSet chartSet = chart3.GetChartData().DataSets[0];

                if (chart3.selLineEntryIndicator.entry.Position == 0 ||
                    chart3.selLineEntryIndicator.entry.Position == 255)
                {
                    MP_MultiScreen.Instance.showInfor("The first and last points cannot be removed!", true);
                    return;
                }

                if (chartSet.Entries.Count > 3) //처음과 끝 조절점은 제외한 값으로.
                {
                    chartSet.RemoveEntry(chartSet.Entries.IndexOf(chart3.selLineEntryIndicator.entry));
                    chart3.selLineEntryIndicator = null;
                    if (chart3.currentValuePopup != null)
                    {
                        chart3.currentValuePopup.gameObject.SetActive(false);
                    }

                    chart3.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway, MP_MultiScreen.Instance.getActiveScreen().screen_id); //적용
                }
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("please, select blend point!", true);
            }
        }
        else if (_edgeway == 3)
        {
            if (chart4.selLineEntryIndicator != null)
            {
                LineDataSet chartSet = chart4.GetChartData().DataSets[0];

                if (chart4.selLineEntryIndicator.entry.Position == 0 ||
                    chart4.selLineEntryIndicator.entry.Position == 255)
                {
                    MP_MultiScreen.Instance.showInfor("The first and last points cannot be removed!", true);
                    return;
                }

                if (chartSet.Entries.Count > 3) //처음과 끝 조절점은 제외한 값으로.
                {
                    chartSet.RemoveEntry(chartSet.Entries.IndexOf(chart4.selLineEntryIndicator.entry));
                    chart4.selLineEntryIndicator = null;
                    if (chart4.currentValuePopup != null)
                    {
                        chart4.currentValuePopup.gameObject.SetActive(false);
                    }

                    chart4.SetDirty();

                    OnRefreshChartForBlendingValueNew(true, true, _edgeway, MP_MultiScreen.Instance.getActiveScreen().screen_id); //적용
                }
            }
            else
            {
                MP_MultiScreen.Instance.showInfor("please, select blend point!", true);
            }
        }

        // Runs after a removal, after the count guard blocks one, and after the "select" message,
        // but not after the end-point refusal.
        MP_MultiScreen.Instance.getScreenByID(MP_MultiScreen.Instance.getActiveScreen().screen_id).update_gamma(0.65f, true, _edgeway);
    }

    /// <summary>
    /// Returns 0 for anything int.TryParse rejects, such as empty text, a decimal like "12.5" or a
    /// number beyond int range. Callers cannot tell a typed 0 from bad input.
    /// </summary>
    int ParseInputField(string text)
    {
        int value;
        if (!int.TryParse(text, out value))
        {
            value = 0;
        }

        return value;
    }

    /// <summary>
    /// Samples chart's first Bezier path into drawingPoints with 10 segments per cubic piece and
    /// places one prefabPoint marker at each sample under objUI. Markers from earlier calls are not
    /// destroyed, so each call adds another set.
    /// </summary>
    void DrawBezierCurve()
    {
        pointsToDraw = chart.bezierPoints[0];
        // Neighbouring cubic pieces share an end point, so n control points form (n − 1) / 3
        // pieces: 7 points give 2 and 10 give 3. Integer division drops any leftover points.
        curveCount = (pointsToDraw.Length - 1) / 3;

        BezierPathBuilder pathBuilder = new BezierPathBuilder();
        pathBuilder.SegmentsPerCurve = 10;
        pathBuilder.SetControlPoints(pointsToDraw);
        drawingPoints = pathBuilder.GetDrawingPoints0();
        for (int i = 0; i < drawingPoints.Count; i++)
        {
            GameObject go = Instantiate(prefabPoint, Vector3.zero, Quaternion.identity);
            if (go != null)
            {
                // SetParent keeps the world position by default. Setting localPosition afterwards
                // places the marker at the sampled coordinates in objUI's local space.
                go.GetComponent<RectTransform>().SetParent(objUI.GetComponent<RectTransform>());
                go.GetComponent<RectTransform>().localPosition = new Vector2(drawingPoints[i].x, drawingPoints[i].y);
            }
        }
    }

    // MP_MultiScreen 연관된 작업(산출물)
    public void OnInitValue()
    {
        // Rebuilds this component's own table from chart with both flags set, which also triggers
        // MP_MultiScreen's detail blend refresh. After that, it asks MP_MultiScreen to apply the
        // edge detail gamma.
        OnRefreshChartForBlendingValue(true, true);
        MP_MultiScreen.Instance.OnToolChangeEdgeDetailGamma();
    }

    /// <summary>
    /// Same sampling, rounding and clamping as OnRefreshChartForBlendingValueNew, but only for
    /// chart (way 0), and into this component's charValues rather than a screen's. No control
    /// points are saved here.
    /// </summary>
    public void OnRefreshChartForBlendingValue(bool isDetail = false, bool isEntryMove = false)
    {
        charValues.Clear();
        for (int i = 0; i < 256; i++)
        {
            Vector2 vec = chart.CalculateCurvePointForPosition(i, 0);
            vec.x = Mathf.Round(vec.x);
            vec.y = Mathf.Round(vec.y);

            if (vec.y >= 255)
            {
                vec.y = 255;
            }

            if (vec.y < 0)
            {
                vec.y = 0;
            }

            // As in the per-screen tables, the last entry is forced to 255 and the first is left
            // as sampled.
            if (i == 255)
            {
                vec.y = 255;
            }

            charValues.Add(vec);
        }

        //MP_MultiScreen연관된 작업(산출물)
        if (isDetail) //detail curve값 변경 됨.
        {
            // The detail blend refresh runs only when both flags are true, and only after all 256
            // entries have been rebuilt.
            if (isEntryMove)
            {
                MP_MultiScreen.Instance.OnToolRefeshDetailBlend();
            }
        }

         Debug.Log("<<blend2>> charValues : " + charValues);
    }
}
