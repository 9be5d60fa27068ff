// Stand-in for the PlayHaven content plug-in: a plain stand-in that shows and closes content at once.
using System;
using UnityEngine;

namespace PlayHaven
{
    public enum DismissType { Normal, Purchase }
    public enum Error { NoContent }
}

public class PlayHavenManager : MonoBehaviour
{
    public static PlayHavenManager Instance { get; private set; }
    public static bool HasContent = true;
    public static int NotificationsOpened { get; private set; }
    static int _lastRequestId;

    public event Action<int> OnDidDisplayContent;
    public event Action<int, PlayHaven.DismissType> OnDismissContent;
    public event Action<int, PlayHaven.Error> OnErrorContentRequest;

    private void Awake() { Instance = this; }

    public void OpenNotification(string placement)
    {
        NotificationsOpened++;
        Debug.Log("PlayHaven: notification opened " + placement);
    }

    /// <summary>
    /// The overlay flag is ignored; with content, display and dismissal both fire as soon as the
    /// player is back in the app.
    /// </summary>
    public int ContentRequest(string placement, bool showsOverlayImmediately)
    {
        int id = ++_lastRequestId;
        Debug.Log("PlayHaven: content request " + id + " for " + placement);
        if (!HasContent)
            Engine.NextFrame(() => OnErrorContentRequest?.Invoke(id, PlayHaven.Error.NoContent));
        else
            Engine.AwayFromApp(() =>
            {
                OnDidDisplayContent?.Invoke(id);
                OnDismissContent?.Invoke(id, PlayHaven.DismissType.Normal);
            });
        return id;
    }
}
