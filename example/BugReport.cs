using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The bug-report panel: the description field, Send, the status text and Back, with the BugReporter's SMTP
    /// settings pointing at the mail server on this machine (README: Bug reports). Back closes the panel through
    /// the pause menu when there is one, else through the main menu's manager.
    /// </summary>
    static Transform BugReportPanel(Transform canvas, MenuPause menuPause)
    {
        Transform panel = Obj("BugReportElements", canvas).transform;
        Label("BugReportTitle", panel, "bugreport/title");
        BugReporter reporter = panel.gameObject.AddComponent<BugReporter>();
        reporter.bugDescriptionInput = Add<TMP_InputField>("BugDescription", panel, 0, -100);
        reporter.bugDescriptionInput.textComponent = Label("BugDescriptionText", reporter.bugDescriptionInput.transform);
        reporter.bugDescriptionInput.onValueChanged.AddPersistentListener(reporter, "OnInputValueChanged");
        reporter.sendButton = Button("SendBugReport", panel, "bugreport/send", null, null);
        reporter.sendButton.transform.localPosition = new Vector3(0, -300, 0);
        reporter.statusText = Label("BugReportStatus", panel);
        reporter.statusText.transform.localPosition = new Vector3(0, -400, 0);
        reporter.smtpServer = "localhost";
        reporter.smtpPort = 2525;
        reporter.emailFrom = "feedback.sender@localhost";
        reporter.emailTo = "feedback.inbox@localhost";
        reporter.wordsMaxCap = 500;
        reporter.menuPause = menuPause;
        UnityEngine.Object closer = menuPause != null ? menuPause : canvas.GetComponentInChildren<MainMenu_Manager>();
        Button("BugReportBack", panel, "bugreport/back", closer, "OpenBugReport").transform.localPosition = new Vector3(0, -500, 0);
        return panel;
    }
}
