/*
 * Runs the example scene through the host's Build and Wait and checks it two ways: the inventory's
 * fields and the activities' flags directly, and the lines the scene printed through Debug.Log.
 * Console output goes to a StringWriter per test, and Count matches messages after Debug.Log's
 * time stamp. The times waited follow from the clip lengths Build sets: reload_in 0.3 s and reload
 * 0.5 s, reload2_in 0.4 s and reload2 0.6 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the clock and the scene are static, and xunit runs one class's tests one at a time.
public class JobTests {
    readonly StringWriter m_Output = new StringWriter();
    static vp_FPPlayerEventHandler Player => Program.Player;
    static vp_SimpleInventory Inventory => Program.Inventory;

    /// <summary>
    /// xunit makes a new instance for each test, so each test sees only its own output.
    /// </summary>
    public JobTests() => Console.SetOut(m_Output);

    /// <summary>
    /// Debug.Log prefixes each message with "[time] ", so this counts printed lines that end with
    /// the message after that prefix.
    /// </summary>
    int Count(string line) => m_Output.ToString().Split('\n').Count(printed => printed.EndsWith("] " + line));

    [Fact]
    public void ExampleBooKeepsTypedTextBesideARightAlignedLabel() {
        Program.Build(2, true);
        // Typed text accumulates: "abc", then "abcde", then "" adds nothing, so the field shows
        // abc once and abcde twice while the label prints on each of the three calls.
        foreach (string typed in new[] { "abc", "de", "" }) {
            Input.inputString = typed;
            Program.Boo.OnGUI();
        }
        Assert.Equal(3, Count("label (610, 250, 180, 20) Boo Example"));
        Assert.Equal(1, Count("field (610, 280, 180, 20) Boo Textabc"));
        Assert.Equal(2, Count("field (610, 280, 180, 20) Boo Textabcde"));
    }

    [Fact]
    public void ReloadAddsOneShellPerLoopUntilFull() {
        Program.Build(2, true);
        Assert.True(Player.Reload.TryStart());
        // 0.9 s covers the 0.3 s fade-in and one 0.5 s loop, so one shell goes in and 2 becomes 3.
        Program.Wait(0.9f);
        Assert.Equal(3, Inventory.Loaded);
        // By 3 s four loops have run: 6 loaded, 10 - 4 = 6 spare, and one sound per shell.
        Program.Wait(2.1f);
        Assert.Equal((6, 6), (Inventory.Loaded, Inventory.Spare));
        Assert.False(Player.Reload.Active);
        Assert.Equal(4, Count("sound shell"));
        Assert.Equal(1, Count("play reload_out"));
    }

    [Fact]
    public void ReloadOfAFullGunIsRefused() {
        // 6 loaded equals the capacity of 6, so CanStart_Reload is false and TryStart refuses.
        Program.Build(6, true);
        Assert.False(Player.Reload.TryStart());
        Assert.False(Player.Reload.Active);
    }

    [Fact]
    public void LongReloadFromEmptyGoesOnShellByShell() {
        Program.Build(0, true);
        Player.Reload.TryStart();
        // The long clips take 0.4 s plus 0.6 s, so 1.2 s holds one shell.
        Program.Wait(1.2f);
        Assert.Equal(1, Inventory.Loaded);
        Program.Wait(3.8f);
        Assert.Equal((6, 4), (Inventory.Loaded, Inventory.Spare));
        Assert.Equal(1, Count("play reload2_out"));
        // One sound for the long clip, then one for each of the five single-shell loops.
        Assert.Equal(6, Count("sound shell"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FireOrZoomStopsAReloadAfterTheShellInTheLoop(bool fire) {
        Program.Build(2, true);
        Player.Reload.TryStart();
        // At 1 s one shell is in (3) and a second loop runs until 1.3 s; after it the test expects
        // 4 and the reload ended.
        Program.Wait(1);
        Assert.False((fire ? Player.Attack : Player.Zoom).TryStart());
        Program.Wait(0.4f);
        Assert.Equal(4, Inventory.Loaded);
        Assert.False(Player.Reload.Active);
        Program.Wait(0.6f);
        // Only a fire press later shows as a shot, taking one of the 4 shells.
        Assert.Equal(fire ? 3 : 4, Inventory.Loaded);
        Assert.Equal(fire ? 1 : 0, Count("fire"));
        Assert.True(Player.Reload.TryStart());
        Program.Wait(3);
        Assert.Equal(6, Inventory.Loaded);
    }

    [Fact]
    public void FireStopsALongReloadWithoutSingleShellClipsAndLaterReloadsGoOn() {
        Program.Build(0, true, false);
        Player.Reload.TryStart();
        Program.Wait(0.5f);
        Assert.False(Player.Attack.TryStart());
        Program.Wait(1);
        Assert.Equal((0, 1), (Inventory.Loaded, Count("fire")));
        Player.Reload.TryStart();
        Program.Wait(4.5f);
        Assert.Equal(6, Inventory.Loaded);
    }

    [Fact]
    public void WeaponSwitchPosesTheModelAndKeepsItsDefaultClip() {
        Program.Build(2, true);
        // firepump is played and posed at its start, while the model's default clip stays idle.
        Player.SetWeapon.Start();
        Player.SetWeapon.Stop();
        Assert.Equal(1, Count("play firepump"));
        Assert.Equal(1, Count("pose firepump at 0"));
        Assert.Equal("idle", Player.GetComponentInChildren<vp_FPWeapon>().WeaponModel.GetComponent<Animation>().clip.name);
        // A model without a "firepump" clip keeps its default clip.
        GameObject bare = new GameObject("Bare");
        bare.AddComponent<Animation>().clip = new AnimationClip { name = "idle" };
        Player.GetComponentInChildren<vp_FPWeapon>().WeaponModel = bare;
        Player.SetWeapon.Start();
        Player.SetWeapon.Stop();
        Assert.Equal("idle", bare.GetComponent<Animation>().clip.name);
    }

    [Fact]
    public void WithoutAnInventoryTheReloaderStaysOff() {
        // The inventory is disabled here: the test expects the 2 shells and 10 spare untouched and
        // no clip or sound logged.
        Program.Build(2, false);
        Player.Reload.TryStart();
        Program.Wait(2);
        Assert.Equal((2, 10), (Inventory.Loaded, Inventory.Spare));
        Assert.DoesNotMatch("play|sound", m_Output.ToString());
    }
}
