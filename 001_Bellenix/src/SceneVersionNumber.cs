using UnityEngine;
using UnityEngine.UI;

public class SceneVersionNumber : MonoBehaviour
{
    [Header(">버젼 표시")]
    public Text Label;

    public static SceneVersionNumber Instance;
    void Awake()
    {
        Instance = this;
        Label.text = typeof(SceneVersionNumber).Assembly.GetName().Version.ToString(3);
    }
}
