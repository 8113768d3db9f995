using UnityEngine;

/// <summary>
/// The game's log: each message goes on a line of its own, newest last.
/// </summary>
public class LogUI : Singleton<LogUI>
{
    #region Fields

    [SerializeField]
    private UILabel label;

    #endregion

    #region Methods

    /// <summary>
    /// NGUI's colour codes stay in the text.
    /// </summary>
    public void log(string text)
    {
        label.text = label.text.Length == 0 ? text : label.text + "\n" + text;
    }

    #endregion
}
