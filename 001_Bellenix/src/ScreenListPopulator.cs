/*
 * Fills the KeyValueListView on the same object with four fixed screen entries when the component
 * starts. RequireComponent makes Unity add that list view, so GetComponent finds it.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UIWidgets.Examples;

[RequireComponent(typeof(KeyValueListView))]
public class ScreenListPopulator : MonoBehaviour
{
    public void PopulateScreenList()
    {
        var listView = GetComponent<KeyValueListView>();
        var dataSource = listView.DataSource;

        // Each call appends, so calling PopulateScreenList again adds the four pairs a second
        // time.
        dataSource.BeginUpdate();

        dataSource.Add(new KeyValuePair<string, string>("S1", "Screen1"));
        dataSource.Add(new KeyValuePair<string, string>("S2", "Screen2"));
        dataSource.Add(new KeyValuePair<string, string>("S3", "Screen3"));
        dataSource.Add(new KeyValuePair<string, string>("S4", "Screen4"));
     
        dataSource.EndUpdate();
    }

    protected virtual void Start()
    {
        PopulateScreenList();
    }

}
