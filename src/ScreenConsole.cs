//This code only for debug purposes
using UnityEngine;
using UnityEngine.UI;

public class ScreenConsole: MonoBehaviour {
    private string output;
    private string stack;

    static string log = string.Empty;

    void OnEnable()
    {
        Application.logMessageReceived += Log;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Log;
    }

    public void Log(string logString, string stackTrace, LogType type)
    {
        output = logString;
        stack = stackTrace;

        // Replaces rather than appends, so the static log holds only the latest message and is
        // shared by every ScreenConsole.
        log = output + "\n";
        // limit max size
        if (log.Length > 5000) {
            log = log.Substring(0, 4000);
        }

    }

    void Update()
    {
        // Needs a Text on the same GameObject, and rewrites it every frame.
        GetComponent<Text>().text = log; 
    }
}
