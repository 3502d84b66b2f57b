/// <summary>
/// The first-run tutorial. KillTutorial ends it at once (e.g. when a cloud save replaces a fresh
/// game), so its hint does not stay on screen and the later steps can start.
/// </summary>
public static class GeneralTutorial
{
    public static void KillTutorial()
    {
        if (!GameData.IsTutorialEnabled(Struts.TutorialType.General)) return;

        GameData.DisableTutorial(Struts.TutorialType.General);
        AppEventsLogger.LogTutorial(Struts.TutorialType.General, false);
    }
}
