/*
 * Checks the pause menu in scene 1: Escape stops time and disables player components, quit-to-menu
 * passes through the loading screen, saves are written to date-named folders under the data path's
 * "save" folder and loaded back, and bug reports are mailed. Most tests start from Play.Playing.
 * Saves lists the save folders, Text reads a named label, and AssertNoException scans the log
 * captured by Play.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests
{

    /// <summary>
    /// Directory.GetDirectories throws when the save folder does not exist, so call it only after a
    /// save or folder creation.
    /// </summary>
    static string[] Saves() => Directory.GetDirectories(Path.Combine(Play.Data, "save"));

    static string Text(string name) => Play.Find<TextMeshProUGUI>(name).text;

    static void AssertNoException() => Assert.DoesNotContain(Play.Log, line => line.Contains("Exception"));

    [Fact]
    public void J16_escape_pauses_and_quit_to_menu_goes_through_the_loading_screen_removing_the_persistent_objects()
    {
        Play.Playing();
        Play.Do("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Find<Controller>().enabled);
        Play.Do("click QuitToMenu", "wait 1.2");
        // 1.2 seconds in, the level is still active under the faded screen; the menu follows after
        // the loading screen.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Play.Find<UnityEngine.UI.Image>("Fade").color.a > 0.9f);
        Play.Do("wait 2");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Controller>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MainCam>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<HUDScript>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PostProcessScript>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<NarrativeTutorial>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<GameManager>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BenchManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingScreen>());
        // Reads SceneManager's private static sceneLoaded delegate to prove the kept loading
        // screen no longer listens for scene loads.
        var loaded = (Delegate)typeof(SceneManager).GetField("sceneLoaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(loaded.GetInvocationList(), handler => handler.Target is LoadingScreen);
        // The level's labels went with it, and a language change reaches only the live ones.
        Play.Do("set Language English");
        // Each remaining language handler's target converts to true, so none belongs to a
        // destroyed label.
        Assert.All(Language.getInstance().Change.GetInvocationList(), handler => Assert.True((LanguageUIElement)handler.Target));
    }

    [Fact]
    public void J17_a_save_survives_quitting_to_the_menu_and_loads_back()
    {
        Play.Playing();
        Play.Do("axis Horizontal 1 60", "key Escape", "click Save", "wait 0.1");
        float savedX = Play.Player.position.x;
        // Continue starts at the spawn, so x is 0 until the save is loaded.
        Play.Do("click QuitToMenu", "wait 4", "click Continue", "wait 2");
        Assert.Equal(0, Play.Player.position.x, 3);
        Play.Do("key Escape", "click Saves", "click LoadSave(Clone)", "click LoadGame", "wait 0.1");
        Assert.Equal(savedX, Play.Player.position.x, 3);
        AssertNoException();
    }

    [Fact]
    public void J17_the_list_shows_each_save_once_and_is_empty_before_the_first_save_and_after_its_delete()
    {
        Play.Playing();
        Play.Do("key Escape", "click Saves", "wait 0.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        // Saves is opened twice to show that reopening the list adds no duplicate entries.
        Play.Do("click Save", "wait 0.1", "click Saves", "wait 0.1", "click Saves", "wait 0.1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        Play.Do("click LoadSave(Clone)", "wait 0.1", "click DeleteSave", "click Saves", "wait 0.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        AssertNoException();
    }

    [Fact]
    public void Escape_closes_the_top_panel_first_and_time_stops_until_the_menu_closes()
    {
        Play.Playing();
        Play.Do("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Find<HotBar>().enabled || Play.Find<Inventory>().enabled || Play.Find<BenchManager>().enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Cursor_GamePlay>());
        Transform options = Play.Find<Transform>("OptionsElements"), bugReport = Play.Find<Transform>("BugReportElements");
        Play.Do("click Options", "wait 1");
        Assert.Equal(60, options.localPosition.y, 3);
        Play.Do("click BugReport", "wait 1");
        Assert.Equal(-1600, options.localPosition.y, 3);
        Assert.Equal(-140, bugReport.localPosition.y, 3);
        Play.Do("key Escape", "wait 1");
        Assert.Equal(-1600, bugReport.localPosition.y, 3);
        Assert.Equal(0, Time.timeScale);
        Play.Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Find<Controller>().enabled && Play.Find<HotBar>().enabled && Play.Find<Inventory>().enabled);
        Assert.False(Cursor.visible);
        Assert.DoesNotContain("PauseTitle", Play.Do("show"));
    }

    [Fact]
    public void A_save_writes_json_and_icon_into_a_dated_folder_unless_that_second_has_one()
    {
        Play.Playing();
        Play.Player.position = new Vector3(3, 1, 0);
        Play.Find<Health>().health = 70;
        Play.Find<Inventory>().ammo_amount = 12;
        Play.Find<Matches>().matches_amount = 4;
        // A save whose folder (its second) already exists is skipped.
        string saves = Path.Combine(Play.Data, "save");
        // Creates folders named for each of the next five seconds, in the current culture's date
        // format with colons replaced, so a save made in that window finds its folder taken and
        // writes nothing.
        for (int second = 0; second < 5; second++) Directory.CreateDirectory(Path.Combine(saves, DateTime.Now.AddSeconds(second).ToString().Replace(':', '-')));
        Play.Do("key Escape", "click Save", "wait 0.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        Assert.All(Saves(), skipped => Assert.Empty(Directory.GetFiles(skipped)));
        Directory.Delete(saves, true);
        Play.Do("click Save", "wait 0.1");
        string folder = Assert.Single(Saves());
        // dd.MM.yyyy HH-mm-ss: the folder name keeps hyphens in place of colons.
        Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d-\d\d-\d\d$", Path.GetFileName(folder));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        GameData data = JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(folder, "save.json")));
        Assert.Equal(new[] { 3f, 1, 70, 12, 4 }, new[] { data.player.x, data.player.y, data.player.hp, data.player.ammo, data.player.matches });
        // The saved info parts, joined by a space, give the folder name with colons restored.
        Assert.Equal(Path.GetFileName(folder).Replace('-', ':'), string.Join(" ", data.info));
        Assert.Equal(1, data.sceneIndex);
        Assert.Equal(GameObject.FindGameObjectsWithTag("Zombie").Length, data.enemies.Count);
        Assert.Contains(data.items, item => item.typeOfItem == "Ammo_pack" && item.amount == 10 && item.x == 5);
        byte[] icon = File.ReadAllBytes(Path.Combine(folder, "icon.png"));
        // The first four bytes of the standard PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, icon.Take(4));
    }

    [Fact]
    public void The_list_reads_name_date_and_time_from_the_folder_the_load_menu_shows_the_icon_and_delete_removes_both()
    {
        Play.Playing();
        // Where dates have slashes, the folder still takes the dd.MM.yyyy name.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Play.Do("key Escape", "click Save", "wait 0.1");
        string folder = Path.GetFileName(Assert.Single(Saves()));
        Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d-\d\d-\d\d$", folder);
        // Starts scene 1 again with the data kept, so the list is built from the folder on disk.
        Play.Start(1, keepData: true);
        Play.Do("key Escape", "click Saves", "click LoadSave(Clone)", "wait 0.1");
        // The date part is 10 characters, so [..10] is the date and [11..] skips the space before
        // the time.
        Assert.Equal((folder, folder[..10], folder[11..]), (Text("SaveName"), Text("SaveDate"), Text("SaveTime")));
        Assert.Equal((folder, folder[..10], folder[11..]), (Text("LoadName"), Text("LoadDate"), Text("LoadTime")));
        Texture2D icon = Play.Find<UnityEngine.UI.Image>("LoadIcon").sprite.texture;
        Assert.Equal((512, 288), (icon.width, icon.height));
        Play.Do("click DeleteSave");
        Assert.Empty(Saves());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadSave>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LoadMenu>());
    }

    [Fact]
    public void A_save_gone_from_disk_loads_nothing()
    {
        Play.Playing();
        Play.Do("key Escape", "click Save", "wait 0.1", "click Saves", "click LoadSave(Clone)", "wait 0.1");
        // The save is removed after it has been selected but before LoadGame is clicked.
        Directory.Delete(Assert.Single(Saves()), true);
        Vector3 at = Play.Player.position;
        Play.Do("click LoadGame", "wait 0.1");
        Assert.Equal(at, Play.Player.position);
        AssertNoException();
    }

    [Fact]
    public void Load_restores_player_zombies_and_items_the_zombies_act_and_a_save_of_a_load_loads_again()
    {
        Play.Playing();
        Zombie wounded = UnityEngine.Object.FindObjectsOfType<Zombie>().First();
        // Loading recreates objects, so the wounded zombie is found again later by its position.
        Vector3 woundedAt = wounded.transform.position;
        wounded.hp = 55;
        Play.Find<Item>("Ammo_pack").amount = 7;
        Play.Player.position = new Vector3(2, 0, 0);
        Play.Find<Health>().health = 80;
        int zombies = GameObject.FindGameObjectsWithTag("Zombie").Length, items = GameObject.FindGameObjectsWithTag("Item").Length;
        Play.Do("key Escape", "click Save", "wait 0.1");
        void LoadAndCheck()
        {
            Play.Player.position = new Vector3(9, 0, 0);
            Play.Find<Health>().health = 100;
            // Destroys the ammo pack so that the load must recreate it; the recreated one is named
            // "Ammo_pack(Clone)".
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<Item>().First(i => i.name.StartsWith("Ammo_pack")).gameObject);
            Play.Do("click LoadSave(Clone)", "click LoadGame", "wait 0.1");
            Assert.Equal(new Vector3(2, 0, 0), Play.Player.position);
            Assert.Equal(80, Play.Find<Health>().health);
            Assert.Equal(zombies, GameObject.FindGameObjectsWithTag("Zombie").Length);
            Assert.Equal(55, UnityEngine.Object.FindObjectsOfType<Zombie>().Single(z => z.transform.position == woundedAt).hp);
            Assert.Equal(items, GameObject.FindGameObjectsWithTag("Item").Length);
            Assert.Equal(7, Play.Find<Item>("Ammo_pack(Clone)").amount);
        }
        LoadAndCheck();
        // Saved again after the load (the first save deleted), the restored objects load once more.
        Play.Do("click DeleteSave", "click Save", "wait 0.1");
        LoadAndCheck();
        AssertNoException();

        // A restored zombie notices the player in range and walks up.
        Play.Do("key Escape");
        Zombie zombie = UnityEngine.Object.FindObjectsOfType<Zombie>().First();
        Play.Player.position = zombie.transform.position + new Vector3(2, 0, 0);
        Play.Do("wait 1");
        // Starting 2 units away, the zombie comes within 1.8 within a second.
        Assert.True(Vector3.Distance(zombie.transform.position, Play.Player.position) < 1.8f);
    }

    [Fact]
    public void The_pause_menu_bug_report_mails_the_description()
    {
        // A local mail server receives the report and is disposed at the end of the test.
        using var server = new MailServer();
        Play.Start(1);
        Play.Do("key Escape", "click BugReport", "wait 1", "set BugDescription Paused forever", "click SendBugReport");
        // Polls for at most 40 half-second steps, 20 seconds, until the status label shows the
        // sent message.
        for (int i = 0; i < 40 && Text("BugReportStatus") != "Отправлено! Спасибо!"; i++) Play.Do("wait 0.5");
        Assert.Contains("Paused forever", server.Mail());
        // The pause menu stays visible after sending.
        Assert.Equal(1, Play.Find<CanvasGroup>("MenuPause").alpha);
    }
}
