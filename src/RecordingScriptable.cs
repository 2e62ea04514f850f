using UnityEngine;

/// <summary>
/// Asset holding one recorded AI run, loaded from Resources/Recordings/&lt;level&gt;/&lt;speed&gt;.
/// </summary>
public class RecordingScriptable : ScriptableObject
{
    public Recording recording;
}
