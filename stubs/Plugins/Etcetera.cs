// Stand-in for the Etcetera utilities plug-in: a plain stand-in that "opens" the store review page.
using UnityEngine;

public static class EtceteraAndroid
{
    public static int ReviewPagesOpened { get; private set; }

    public static void openReviewPageInPlayStore(bool openInNewActivity)
    {
        ReviewPagesOpened++;
        Debug.Log("Etcetera: review page opened");
        Engine.AwayFromApp(() => { });
    }
}
