using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OdinTests
{
    /// <summary>
    /// Only the OdinAttackSide tag is looked up, so this finds at most one live attack and is null
    /// while none is on screen.
    /// </summary>
    static GameObject Attack => GameObject.FindGameObjectWithTag("OdinAttackSide");
    static string Timer => World.Find("TimerText").GetComponent<TextMeshProUGUI>().text;
    static AudioManager Audio => AudioManager.instance;

    static void StartRoom()
    {
        World.Load("Game");
        World.Run(2);
        // The player's hitbox is off so spawned attacks cannot hurt or restart the room while the
        // timer is measured.
        World.Movement.hitbox.enabled = false;
    }

    [Fact]
    public void TimerSpawnsAttacksWithThePortraitAndATaunt()
    {
        StartRoom();
        var art = World.Find("OdinArt").GetComponent<Image>();
        var text = World.Find("OdinText").GetComponent<TextMeshProUGUI>();
        var taunts = new List<string>();
        for (int round = 0; round < 3; round++)
        {
            var shown = new List<string>();
            // Samples the timer text once per frame until an attack exists; 1300 frames caps the
            // wait.
            World.RunUntil(() => { shown.Add(Timer); return Attack != null; }, 1300);
            Assert.All(shown, t => Assert.Matches(@"^\d+\.\d\d$", t));
            // The first round counts from load, but later rounds start sampling 62 frames after
            // the previous attack ended. Adding 62 puts every round at about 1200 frames.
            Assert.InRange(shown.Count + (round == 0 ? 0 : 62), 1195, 1205);
            Assert.Contains(Attack.name, new[] { "OdinAttackOne(Clone)", "OdinAttackWide(Clone)", "OdinAttackWideTwo(Clone)" });

            World.RunUntil(() => art.color.a >= 1, 32);
            World.Run(1);
            Assert.Equal((1f, 1f, 1f), (art.color.a, World.Find("TextBox").GetComponent<Image>().color.a, text.color.a));
            // The taunt is typed one character per frame: 1 character after this frame, 3 after
            // two more.
            Assert.Equal(1, text.text.Length);
            World.Run(2);
            Assert.Equal(3, text.text.Length);
            World.Run(60);
            // While the attack is on screen, the timer reads "20.00" again.
            Assert.Equal("20.00", Timer);
            taunts.Add(text.text);

            World.RunUntil(() => Attack == null, 900);
            World.Run(62);
            Assert.Equal(0f, art.color.a);
            Assert.Equal("", text.text);
        }
        // Three rounds must give three different taunts, so no taunt repeats back to back in this
        // run.
        Assert.Equal(3, taunts.Distinct().Count());

        // While the player is dying, the timer holds its value across 60 frames.
        World.Movement.dying = true;
        World.Run(1);
        var held = Timer;
        World.Run(60);
        Assert.Equal(held, Timer);
        Assert.Empty(Host.Errors);
    }

    // name, sound, frames from spawn to the blast, colliders that go live.
    public static readonly TheoryData<string, string, int, int> Attacks = new TheoryData<string, string, int, int>
    {
        { "OdinAttackOne", "OdinAttackSide", 62, 3 },
        { "OdinAttackOneHarder", "OdinAttackSide", 62, 5 },
        { "OdinAttackTwo", "OdinAttackSide", 62, 6 },
        { "OdinAttackCross", "CrossLaser", 62 + 302 + 42, 2 },
        { "OdinAttackWide", "WideLaser", 62 + 302 + 42, 1 },
        { "OdinAttackWideTwo", "WideLaser", 62 + 302 + 30, 1 },
        { "OdinSkyAttack", "OdinAttackSky", 90, 7 },
        { "OdinSkyAttackHarder", "OdinAttackSky", 90, 9 },
        { "OdinSkyAttackFinal", "OdinAttackSky", 90, 12 },
    };

    [Theory]
    [MemberData(nameof(Attacks))]
    public void AttackBlastsHitThePlayerAndEnd(string name, string sound, int blast, int colliders)
    {
        World.Load("Game");
        World.Run(2);
        // The candidates are the room's OdinAttacks plus the final level's odinFinalAttack, so
        // every row of Attacks resolves to exactly one prefab.
        var prefabs = World.Get<GameObject[]>(GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>(), "OdinAttacks")
            .Append(World.Get<GameObject>(FinalLevelPrefab(), "odinFinalAttack"));
        var attack = Object.Instantiate(prefabs.Single(p => p.name == name));
        Assert.True(Audio.IsPlaying(sound));
        // Counts colliders that are children or grandchildren of the attack; deeper ones are not
        // included in the table's counts.
        var all = Host.Live<Collider2D>().Where(c => c.transform.parent != null && (c.transform.parent == attack.transform || c.transform.parent.parent == attack.transform)).ToList();
        Assert.Equal(colliders, all.Count);

        // The first live collider must appear within 3 frames of the table's blast frame, for
        // example 404 to 410 for OdinAttackCross.
        int frames = World.RunUntil(() => all.Any(c => c.enabled), blast + 10);
        Assert.InRange(frames, blast - 3, blast + 3);
        var hit = all.First(c => c.enabled);
        // The dash attack is already pressed when the player is dropped onto the live collider.
        // The blast still costs one heart (2 to 1) and knocks the player off that spot.
        World.Run(1, "DashAttack");
        World.Player.transform.position = hit.transform.position;
        var live = new HashSet<Collider2D>(all.Where(c => c.enabled));
        World.Run(30);
        Assert.Equal(1, World.Movement.health);
        Assert.Equal("IdleSide", World.Player.GetComponent<Animator>().state);
        Assert.NotEqual(hit.transform.position, World.Player.transform.position);

        // Every collider must be live at some point before the attack destroys itself, not only
        // the first one.
        World.RunUntil(() => { live.UnionWith(all.Where(c => c.enabled)); return attack == null; }, 900);
        Assert.Equal(colliders, live.Count);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Reaches the final level's manager through two nextLevel hops, from the first room through
    /// the second room.
    /// </summary>
    static finalLevelManager FinalLevelPrefab() =>
        World.Get<GameObject>(World.Get<GameObject>(GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>(), "nextLevel")
            .GetComponent<levelManager>(), "nextLevel").GetComponent<finalLevelManager>();

    [Fact]
    public void MovingBeamsFollowThePlayerUntilTheyLock()
    {
        StartRoom();
        var attack = Object.Instantiate(World.Get<GameObject[]>(GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>(), "OdinAttacks")
            .Single(p => p.name == "OdinAttackCross"));
        Transform one = World.Find("BeamOnePosition").transform, two = World.Find("BeamTwoPosition").transform;
        World.Player.transform.position = new Vector3(3, 2);
        // After 100 frames BeamOne has taken the player's x and BeamTwo the player's y.
        World.Run(100);
        Assert.Equal((3f, 2f), (one.position.x, two.position.y));
        World.Run(280);
        // Between frames 100 and 380 the beams lock. Moving the player to (-4, -3) afterwards
        // leaves them at x 3 and y 2.
        World.Player.transform.position = new Vector3(-4, -3);
        World.Run(20);
        Assert.Equal((3f, 2f), (one.position.x, two.position.y));
        Assert.Equal((0f, 0f), (one.position.y, two.position.x));
    }

    // Plays the final level from its start: each round a set number of attacks one at a time, the
    // final attack and Odin staggered, who takes a dash attack; then walks past EndGamePlacement.
    static void BeatTheFinalLevel()
    {
        var manager = GameObject.FindGameObjectWithTag("FinalLevel").GetComponent<finalLevelManager>();
        var odin = World.Get<GameObject>(manager, "odin");
        var odinAnimator = odin.GetComponent<Animator>();
        for (int round = 1; round <= 2; round++)
        {
            World.Movement.hitbox.enabled = false;
            // Each round starts once Odin's object is inactive. The attacks run only while he is
            // gone.
            World.RunUntil(() => !odin.activeSelf, 300);
            var seen = new List<GameObject>();
            World.RunUntil(() =>
            {
                var attacks = Host.live.Where(g => g.tag == "OdinAttackSide" && !seen.Contains(g)).ToList();
                // At most one new regular attack appears in any frame. The final sky attack is
                // exempt.
                Assert.True(attacks.Count(a => a.name != "OdinSkyAttackFinal(Clone)") <= 1);
                seen.AddRange(attacks);
                return odin.activeSelf;
            }, 4000);
            // Each round is exactly two regular attacks, and the final sky attack is always the
            // last one seen.
            Assert.Equal(2, seen.Count(a => a.name != "OdinSkyAttackFinal(Clone)"));
            Assert.Equal("OdinSkyAttackFinal(Clone)", seen.Last().name);
            World.Run(1);
            Assert.Equal("OdinStagger", odinAnimator.state);

            World.Player.transform.position = new Vector3(4, 0);
            // The player's hitbox is on only around the dash into the staggered Odin. The attack
            // phases run with it off.
            World.Movement.hitbox.enabled = true;
            World.Run(1, "RightArrow", "DashAttack");
            World.Run(20);
            World.Movement.hitbox.enabled = false;
            // odinHealth drops from 2 to 1 after round 1 and to 0 after round 2.
            Assert.Equal(2 - round, manager.odinHealth);
            // Odin is back in OdinAttack 210 to 225 frames after the hit.
            Assert.InRange(World.RunUntil(() => odinAnimator.state == "OdinAttack", 300), 210, 225);
        }
        var sprite = World.Get<SpriteRenderer>(manager, "odinSprite");
        World.Run(50);
        Assert.Equal(("OdinAttack", 1f), (odinAnimator.state, sprite.color.a));
        // The sprite must be fully faded out by the time the boss music stops, with the object
        // still active.
        World.RunUntil(() => !Audio.IsPlaying("Boss"), 200);
        Assert.True(sprite.color.a <= 0);
        Assert.True(odin.activeSelf);
        World.Player.transform.position = new Vector3(-8, 0);
        World.Run(300, "RightArrow");
    }

    [Fact]
    public void FinalLevelRoundsEndWithOdinDown()
    {
        StartRoom();
        // Two cleared rooms lead into the final level.
        PlayerTests.ClearRoomAndLeave();
        PlayerTests.ClearRoomAndLeave();
        var level = GameObject.FindGameObjectWithTag("FinalLevel");
        World.Run(1);
        Assert.Equal("ODIN", Timer);
        Assert.True(Audio.IsPlaying("Boss"));
        Assert.False(Audio.IsPlaying("BackgroundMusic"));
        // Walking down falls off the ledge. The fall destroys the final level and builds a fresh
        // one.
        World.Run(60, "DownArrow");
        World.Run(40);
        Assert.True(level == null);
        level = GameObject.FindGameObjectWithTag("FinalLevel");
        Assert.Equal("FinalLevel", level.GetComponent<finalLevelManager>().thisLevel.name);
        World.RunUntil(() => Attack == null, 900);

        BeatTheFinalLevel();
        Assert.True(level == null);
        Assert.NotNull(GameObject.FindGameObjectWithTag("FinalRoom"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FinalRoomEndsTheGameOnADashAttackIntoTheEnd()
    {
        StartRoom();
        PlayerTests.ClearRoomAndLeave();
        PlayerTests.ClearRoomAndLeave();
        BeatTheFinalLevel();
        // Holding down-left for 400 frames ends pinned at (-15, -1.5) with both hearts.
        World.Run(400, "DownArrow", "LeftArrow");
        Assert.Equal((-15f, -1.5f), (World.Player.transform.position.x, World.Player.transform.position.y));
        Assert.Equal(2, World.Movement.health);
        Assert.Equal("OdinStagger", World.Get<Animator>(World.Find<FinalManager>(), "odinAnimator").state);

        World.Player.transform.position = new Vector3(2, 2);
        // Walking into the end without a dash attack keeps the Game scene.
        World.Run(10, "RightArrow");
        Assert.Equal("Game", Host.Scene);
        World.Run(30);
        World.Run(1, "RightArrow", "DashAttack");
        World.Run(10);
        Assert.Equal("End", Host.Scene);
        Assert.False(Audio.IsPlaying("Boss") || Audio.IsPlaying("BackgroundMusic"));
    }
}
