/*
 * Sends a player's bug report by SMTP email with a screenshot and device details attached, and
 * limits how often reports can go out. A click passes an empty-text check and the cooldown, then
 * StartSending polls frame by frame until TakeScreenshot has filled screenshotBytes. It then
 * resets the cooldown and hands the mail to a worker thread. SendEmail reports back through
 * UnityMainThreadDispatcher, which applies UI changes on the main thread, and clears
 * screenshotBytes so the next report captures a fresh image.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BugReporter : MonoBehaviour {
    [Header("UI Elements")]
    public TMP_InputField bugDescriptionInput;
    public Button sendButton;
    public TextMeshProUGUI statusText;

    [Header("SMTP Settings")]
    public string smtpServer = "smtp.yandex.com";
    public int smtpPort = 587;
    public string emailFrom = "feedback.sender";
    private string emailPassword = "SMTP_PASSWORD_PLACEHOLDER";
    public string emailTo = "feedback.inbox";
    public string emailSubject = "Bug Report";
    public float _emailCooldown = 60.0f;

    [Header("Objects in Scene")]
    public MenuPause menuPause;

    private float _timer;
    string systemInfo;
    /// <summary>
    /// Null means no capture is ready; StartSending keeps waiting while it is null.
    /// </summary>
    byte[] screenshotBytes;
    /// <summary>
    /// Keeps the polling StartSending passes from starting a second capture while one is under way.
    /// </summary>
    bool isTakingScreenshot;

    public int wordsMaxCap;
    string inputValue;

    private void Start() {
        sendButton.onClick.AddListener(OnSendButtonClicked);
        // Creates the dispatcher here on the main thread, because SendEmail reaches it from a
        // worker thread, where a GameObject cannot be created.
        UnityMainThreadDispatcher.Instance();
        // Starting at the full cooldown lets the first report go out at once.
        _timer = _emailCooldown;
    }

    public void OnInputValueChanged() {
        // Counts characters: with a cap of 500, a 500-character text is reverted to the last
        // accepted value, so at most 499 fit.
        if (bugDescriptionInput.text.Length >= wordsMaxCap) {
            statusText.text = $"Отчет не должен превышать {wordsMaxCap} символов!";
            bugDescriptionInput.text = inputValue;
            return;
        }
        inputValue = bugDescriptionInput.text;
    }

    void OnSendButtonClicked() {
        if (String.IsNullOrEmpty(bugDescriptionInput.text)) {
            statusText.text = "Опишите баг перед отправкой!";
            return;
        }
        // _timer grows with the unscaled time, so a cooldown of 60 takes 60 real seconds.
        if (_timer < _emailCooldown) {
            // With a cooldown of 60 and _timer at 42.6 this shows 17 seconds.
            statusText.text = $"Подождите еще {Mathf.RoundToInt(_emailCooldown - _timer)} секунд";
            return;
        }
        StartCoroutine(StartSending());
    }

    IEnumerator StartSending() {
        yield return new WaitForEndOfFrame();
        statusText.text = "Отправка...";
        sendButton.interactable = false;

        if (!isTakingScreenshot) {
            StartCoroutine(TakeScreenshot());
        }
        if (screenshotBytes == null) {
            // The screenshot is not ready yet, so a fresh copy of this coroutine checks again
            // after the next frame ends.
            StartCoroutine(StartSending());
        }
        else {
            systemInfo = GetSystemInfo();
            // The cooldown starts once, with the send, not on each restart.
            _timer = 0;
            StartCoroutine(WaitForTimer());
            // The SMTP send can block for up to the 10-second timeout, so it runs off the main
            // thread and frames keep rendering.
            var t = new Thread(delegate () { SendEmail(bugDescriptionInput.text); });
            t.Start();
        }
    }

    IEnumerator WaitForTimer() {
        yield return new WaitForEndOfFrame();
        if (_timer < _emailCooldown) {
            // Unscaled time keeps advancing while Time.timeScale is 0, so the cooldown also runs
            // out during pause.
            _timer += Time.unscaledDeltaTime;
            StartCoroutine(WaitForTimer());
        }
    }

    /// <summary>
    /// Runs on the worker thread, so every UI change is queued to the dispatcher instead of
    /// touching Unity objects here.
    /// </summary>
    void SendEmail(string message) {
        try {
            // Disposed when the try block ends, whether the send succeeds or throws.
            using var client = new SmtpClient(smtpServer) {
                Port = smtpPort,
                Credentials = new NetworkCredential(emailFrom, emailPassword),
                EnableSsl = true,
                Timeout = 10000
            };

            using MailMessage mail = new MailMessage() {
                From = new MailAddress(emailFrom),
                Subject = emailSubject,
                Body = message + systemInfo,
                IsBodyHtml = false
            };
            using Stream ms = new MemoryStream(screenshotBytes);
            mail.Attachments.Add(new Attachment(ms, "bug.png"));

            mail.To.Add(emailTo);

            client.Send(mail);
            // Cleared on success and on failure so the next report takes a new screenshot.
            screenshotBytes = null;
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                statusText.text = "Отправлено! Спасибо!";
                bugDescriptionInput.text = "";
                sendButton.interactable = true;
            });
        }
        catch (Exception ex) {
            screenshotBytes = null;
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                statusText.text = "Ошибка: " + ex.Message;
                sendButton.interactable = true;
            });
        }
    }

    IEnumerator TakeScreenshot() {

        isTakingScreenshot = true;

        // Hides the pause menu so it does not appear in the capture; its alpha is restored after
        // reading.
        if (menuPause)
            menuPause.canvasGroup.alpha = 0;

        // ReadPixels needs the finished frame, hence the wait for end of frame.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        screenshotBytes = texture.EncodeToPNG();
        // The texture is only needed for encoding, so it is destroyed right after.
        Destroy(texture);

        if (menuPause)
            menuPause.canvasGroup.alpha = 1;

        isTakingScreenshot = false;
    }

    string GetSystemInfo() {
        // Appended to the report text under a separator line to form the mail body.
        return
            "\n\n---\n" +
            $"Device: {SystemInfo.deviceModel}\n" +
            $"OS: {SystemInfo.operatingSystem}\n" +
            $"GPU: {SystemInfo.graphicsDeviceName}\n" +
            $"Unity: {Application.unityVersion}\n" +
            $"Game Ver: {Application.version}";
    }
}
