using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.UI;
using Xunit;

/// <summary>The local mail server (README: Bug reports) on the port the scenes' BugReporter names; it prints each mail it gets.</summary>
public sealed class MailServer : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();

    public MailServer()
    {
        // aiosmtpd listens on localhost:2525. Its default handler prints each message between
        // banner lines, and the closing banner holds END MESSAGE.
        var start = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l localhost:2525 --tlscert /usr/local/share/program-mail/localhost.crt --tlskey /usr/local/share/program-mail/localhost.key")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        // Without this, Python buffers the piped output, and a mail could stay unprinted until the
        // process exits.
        start.Environment["PYTHONUNBUFFERED"] = "1";
        process = Process.Start(start);
        // Lines arrive on a pool thread while Mail reads them, hence the lock on the builder.
        process.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
        process.BeginOutputReadLine();
        // Up to 100 connect attempts 100 ms apart, about 10 s in all; each probe connection is
        // closed at once.
        for (int i = 0; i < 100; i++)
        {
            try { using var client = new TcpClient("localhost", 2525); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new TimeoutException("the mail server did not start");
    }

    /// <summary>What the server printed once a whole mail has arrived (up to 10 s).</summary>
    public string Mail()
    {
        for (int i = 0; i < 100; i++)
        {
            // Waiting for END MESSAGE keeps a half-printed mail from being returned.
            lock (output)
                if (output.ToString().Contains("END MESSAGE")) return output.ToString();
            Thread.Sleep(100);
        }
        lock (output) return output.ToString();
    }

    public void Dispose()
    {
        // WaitForExit makes sure this server is gone before the next test binds the same port.
        process.Kill();
        process.WaitForExit();
    }
}

public class BugReportTests
{
    /// <summary>Runs frames until the worker thread's status arrives (up to 30 s of real time, as the thread runs on the wall clock).</summary>
    static string StatusAfterSending()
    {
        TextMeshProUGUI status = Play.Find<TextMeshProUGUI>("BugReportStatus");
        var clock = Stopwatch.StartNew();
        // Both an empty status and the sending text mean the worker has not reported yet.
        while (clock.Elapsed.TotalSeconds < 30 && (status.text == "" || status.text == "Отправка..."))
        {
            // The frames advance the game, while the sleep gives the sending thread wall-clock
            // time.
            Play.Do("wait 0.1");
            Thread.Sleep(50);
        }
        return status.text;
    }

    [Fact]
    public void J5_the_report_is_mailed_with_the_system_info_and_the_screenshot()
    {
        using var server = new MailServer();
        Play.Start();
        Play.Do("click BugReport", "wait 1", "set BugDescription The door does not open", "click SendBugReport");
        Assert.False(Play.Find<Button>("SendBugReport").interactable);
        Assert.Equal("Отправлено! Спасибо!", StatusAfterSending());
        Assert.Equal("", Play.Find<TMP_InputField>("BugDescription").text);
        // The body comes quoted-printable: soft line breaks and =0A for each new line.
        string mail = server.Mail().Replace("=\n", "").Replace("=0A", "\n");
        Assert.Contains("To: feedback.inbox@localhost", mail);
        Assert.Contains("The door does not open\n\n---\nDevice: ", mail);
        Assert.Contains("Game Ver: 0.1", mail);
        Assert.Contains("name=bug.png", mail);
    }

    [Fact]
    public void Empty_text_is_refused_and_text_at_the_cap_goes_back_to_the_last_accepted()
    {
        Play.Start();
        Play.Do("click BugReport", "wait 1", "click SendBugReport");
        TextMeshProUGUI status = Play.Find<TextMeshProUGUI>("BugReportStatus");
        Assert.Equal("Опишите баг перед отправкой!", status.text);
        // Exactly 500 characters is already refused, and the field drops back to the last accepted
        // text.
        Play.Do("set BugDescription short", "set BugDescription " + new string('a', 500));
        Assert.Equal("short", Play.Find<TMP_InputField>("BugDescription").text);
        Assert.Equal("Отчет не должен превышать 500 символов!", status.text);
    }

    [Fact]
    public void With_no_server_the_error_shows_the_button_works_again_and_a_resend_waits_for_the_cooldown()
    {
        Play.Start();
        Play.Do("click BugReport", "wait 1", "set BugDescription crash", "click SendBugReport");
        // No server runs here, so the send fails and the exception message is shown.
        Assert.Equal("Ошибка: Failure sending mail.", StatusAfterSending());
        Assert.True(Play.Find<Button>("SendBugReport").interactable);
        Play.Do("click SendBugReport");
        Assert.Matches(@"^Подождите еще \d+ секунд$", Play.Find<TextMeshProUGUI>("BugReportStatus").text);
    }
}
