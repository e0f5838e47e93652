using System.Linq;
using Cinemachine;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    static Vector3 At => World.Player.transform.position;
    static string Animation => World.Player.GetComponent<Animator>().state;
    static enemyController[] Enemies => Host.Live<enemyController>().ToArray();
    static string Heart(string name) => World.Find(name).GetComponent<Image>().sprite.name;

    static void StartRoom()
    {
        World.Load("Game");
        World.Run(2);
    }

    static void Place(Component c, float x, float y) => c.transform.position = new Vector3(x, y);

    [Fact]
    public void WalksInEightDirectionsFacingItsWayWithinTheRoom()
    {
        StartRoom();
        var start = At;
        World.Run(31, "RightArrow", "UpArrow");
        // Diagonal speed is 5 scaled by 0.7 for 0.5 s, so each axis gains 1.75. The tolerance of
        // 0.1 absorbs the frame count.
        Assert.Equal(start.x + 5 * 0.7f * 0.5f, At.x, 0.1f);
        Assert.Equal(start.y + 5 * 0.7f * 0.5f, At.y, 0.1f);
        Assert.Equal(1f, World.Player.transform.localScale.x);
        Assert.Equal("RunSide", Animation);
        Assert.True(AudioManager.instance.IsPlaying("Run"));

        World.Run(31, "LeftArrow");
        // Straight left at the full 5 for 0.5 s moves 2.5, from start.x + 1.75 to start.x - 0.75.
        Assert.Equal(start.x + 1.75f - 2.5f, At.x, 0.1f);
        Assert.Equal(-1f, World.Player.transform.localScale.x);
        World.Run(3);
        Assert.Equal("IdleSide", Animation);
        Assert.False(AudioManager.instance.IsPlaying("Run"));

        World.Run(200, "LeftArrow");
        // The room clamps x at -16/9*7 + 1, about -11.44.
        Assert.Equal(-16f / 9 * 7 + 1, At.x, 3);
    }

    [Fact]
    public void DashBurstsWithAfterimagesThatVanish()
    {
        StartRoom();
        var start = At;
        World.Run(1, "Dash");
        Assert.True(AudioManager.instance.IsPlaying("Dash"));
        World.Run(14);
        // A dash covers 4 units (20 * 0.2) in 15 frames without drifting vertically.
        Assert.Equal(start.x + 20 * 0.2f, At.x, 0.1f);
        Assert.Equal(start.y, At.y, 3);
        var echoes = Host.live.Count(g => g.name == "SideEcho(Clone)");
        Assert.InRange(echoes, 3, 4);

        World.Run(1, "UpArrow", "Dash");
        World.Run(14);
        Assert.Equal(start.y + 4, At.y, 0.1f);
        Assert.InRange(Host.live.Count(g => g.name == "UpEcho(Clone)"), 3, 4);
        World.Run(230);
        // After 230 more frames every SideEcho afterimage has destroyed itself.
        Assert.Equal(0, Host.live.Count(g => g.name == "SideEcho(Clone)"));
    }

    /// <summary>
    /// Indexed by AttackSideDeterminer.direction. Index 0 is no direction, and the order matches
    /// the sprite names in IndicatorPicksANewDirectionEveryResetTimer.
    /// </summary>
    static readonly (int x, int y)[] Directions = { (0, 0), (1, -1), (0, -1), (-1, -1), (1, 0), (-1, 0), (1, 1), (0, 1), (-1, 1) };

    // Puts one enemy at the origin, the other far off, and dash-attacks through it from 2 units away.
    static void DashAttack(enemyController enemy, bool matching)
    {
        // The second enemy is parked at (9, -4) so it cannot take or deal the hit.
        Place(Enemies.First(e => e != enemy), 9, -4);
        Place(enemy, 0, 0);
        var (x, y) = Directions[enemy.gameObject.GetComponentInChildren<AttackSideDeterminer>().direction];
        if (!matching) (x, y) = (-x, -y);
        // The player starts 2 units back along the direction, so the dash runs through the origin.
        // For direction 0 the player starts on the enemy and only DashAttack is pressed.
        Place(World.Player.transform, -2 * x, -2 * y);
        var keys = new[] { x > 0 ? "RightArrow" : x < 0 ? "LeftArrow" : null, y > 0 ? "UpArrow" : y < 0 ? "DownArrow" : null, "DashAttack" };
        World.Run(1, keys.Where(k => k != null).ToArray());
    }

    [Fact]
    public void DashAttackHurtsAnEnemyOnlyInTheIndicatedDirection()
    {
        StartRoom();
        var enemy = Enemies[0];
        DashAttack(enemy, matching: false);
        // A dash from the wrong side leaves the enemy at 2 and the player at 2.
        World.Run(18);
        Assert.Equal(2f, World.Get<float>(enemy, "health"));
        Assert.Equal(2, World.Movement.health);
        World.Run(15);

        DashAttack(enemy, matching: true);
        // A matching hit lands within 8 frames, stops time (timeScale 0) and shakes the camera at
        // amplitude 2. Time resumes within 40 frames.
        World.RunUntil(() => World.Get<float>(enemy, "health") != 2, 8);
        Assert.Equal(1f, World.Get<float>(enemy, "health"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2f, World.Find<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        World.Run(40);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, World.Movement.health);

        DashAttack(enemy, matching: true);
        World.Run(10);
        Assert.Equal("enemyDeath", enemy.GetComponent<Animator>().state);
        // The third hit plays enemyDeath, and the enemy is destroyed within 70 frames.
        World.Run(70);
        Assert.True(enemy == null);
        Assert.Single(Enemies);
    }

    [Fact]
    public void EnemiesIdleChaseAndAttackWhereThePlayerStands()
    {
        StartRoom();
        var enemy = Enemies[0];
        var start = enemy.transform.position;
        World.Run(30);
        Assert.Equal(start, enemy.transform.position);
        Assert.Equal("enemyIdle", enemy.GetComponent<Animator>().state);

        Place(Enemies[1], 9, -4);
        Place(enemy, 0, 0);
        // A player at (-3, 3) is close enough to chase. The enemy must move into the upper-left
        // quadrant.
        Place(World.Player.transform, -3, 3);
        World.Run(10);
        Assert.Equal("enemyRun", enemy.GetComponent<Animator>().state);
        Assert.True(enemy.transform.position.x < 0 && enemy.transform.position.y > 0);

        Place(enemy, 0, 0);
        // 1.2 units straight above triggers an upward attack within 3 frames.
        Place(World.Player.transform, 0, 1.2f);
        var up = World.Get<BoxCollider2D>(enemy, "upHitBox");
        for (int i = 0; i < 3 && !World.Get<bool>(enemy, "attacking"); i++) World.Run(1);
        Assert.True(World.Get<bool>(enemy, "attacking"));
        int frame = 0;
        for (; !up.enabled && frame < 120; frame++) World.Run(1);
        Assert.Equal("EnemyAttackUp", enemy.GetComponent<Animator>().state);
        // The up hitbox goes live 54 to 57 frames after the attack starts and goes off at 103 to
        // 107. attacking clears 23 to 26 frames later.
        Assert.InRange(frame, 42 + 12, 42 + 15);
        Assert.True(AudioManager.instance.IsPlaying("EnemySwordSwing"));
        while (up.enabled) { World.Run(1); frame++; }
        Assert.InRange(frame, 42 + 61, 42 + 65);
        int rest = 0;
        for (; World.Get<bool>(enemy, "attacking") && rest < 60; rest++) World.Run(1);
        Assert.InRange(rest, 23, 26);

        var boxes = new[] { "sideHitBox", "upHitBox", "downHitBox" }.Select(b => World.Get<BoxCollider2D>(enemy, b)).ToArray();
        World.RunUntil(() => boxes.Any(b => b.enabled), 120);
        DashAttack(enemy, matching: true);
        World.RunUntil(() => World.Get<float>(enemy, "health") != 2, 8);
        Assert.Equal(1f, World.Get<float>(enemy, "health"));
        // A hit that lands mid-swing disables all three hit boxes.
        Assert.All(boxes, b => Assert.False(b.enabled));
    }

    [Fact]
    public void IndicatorPicksANewDirectionEveryResetTimer()
    {
        StartRoom();
        var indicator = Enemies[0].gameObject.GetComponentInChildren<AttackSideDeterminer>();
        var sprite = World.Get<SpriteRenderer>(indicator, "enemyDirectionSprite");
        int changes = 0, rerolls = 0, last = indicator.direction;
        for (int frame = 1; frame <= 600; frame++)
        {
            World.Run(1);
            Assert.Equal(new[] { "", "DownRight", "Down", "DownLeft", "Right", "Left", "UpRight", "Up", "UpLeft" }[indicator.direction], sprite.sprite.name);
            // resetDirectionTimer reads exactly 2 only on the frame it was reset, which marks a
            // reroll.
            bool rerolled = World.Get<float>(indicator, "resetDirectionTimer") == 2f;
            if (rerolled) rerolls++;
            if (indicator.direction == last) continue;
            Assert.True(rerolled, "changed between rerolls at frame " + frame);
            changes++;
            last = indicator.direction;
        }
        Assert.Equal(4, rerolls);
        // A reroll can land on the same direction, so 4 rerolls give between 2 and 4 changes.
        Assert.InRange(changes, 2, 4);
    }

    [Fact]
    public void TwoHitsKillThePlayerAndTheRoomRestarts()
    {
        StartRoom();
        var room = GameObject.FindGameObjectWithTag("Level");
        var enemy = Enemies[0];
        Place(enemy, At.x + 2f, At.y);
        World.Run(1, "Dash");
        World.RunUntil(() => AudioManager.instance.IsPlaying("LokiHit"), 6);
        World.Run(10);
        Assert.Equal("LokiHit", Animation);
        World.Run(10);
        // The hit knocks the player left past x -8 and empties the second heart.
        Assert.True(At.x < -8);
        Assert.Equal(1, World.Movement.health);
        Assert.Equal(("HeartFull", "HeartEmpty"), (Heart("HeartOne"), Heart("HeartTwo")));
        // The hitbox stays off after a hit and is back within 60 frames.
        Assert.False(World.Movement.hitbox.enabled);
        World.Run(1, "DownArrow", "Dash");
        World.Run(14);
        Assert.Equal("IdleDown", Animation);
        World.Run(45);
        Assert.True(World.Movement.hitbox.enabled);

        Place(enemy, At.x + 0.8f, At.y);
        World.Run(20);
        Assert.True(World.Movement.dying);
        Assert.Equal("LokiDeath", Animation);
        Assert.Equal(("HeartEmpty", "HeartEmpty"), (Heart("HeartOne"), Heart("HeartTwo")));
        // The ghost appears 70 frames after death. The room restarts 155 frames later with full
        // health, the player at SpawnPoint and both enemies.
        World.Run(70);
        Assert.NotNull(World.Find("Ghost(Clone)"));
        World.Run(155);
        Assert.True(room == null);
        Assert.Equal(2, World.Movement.health);
        Assert.Equal(World.Find("SpawnPoint").transform.position, At);
        Assert.Equal(2, Enemies.Length);
        World.Run(1);
        // The second heart's sprite refills one frame after the restart.
        Assert.Equal("HeartFull", Heart("HeartTwo"));
    }

    [Fact]
    public void FallingOffALedgeRestartsTheRoom()
    {
        StartRoom();
        var room = GameObject.FindGameObjectWithTag("Level");
        World.Run(60, "DownArrow");
        Assert.Equal("FallSide", Animation);
        World.Run(30);
        Assert.True(room == null);
        Assert.Equal(2, World.Movement.health);
        Assert.Equal(-8f, At.x);
        Assert.Equal(0f, At.y, 0.1f);

        World.Run(70, "UpArrow");
        Assert.Equal("PlayerBack", World.Player.GetComponent<SpriteRenderer>().sortingLayerName);
        World.Run(120);
        Assert.Equal("PlayerFront", World.Player.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(0f, At.y, 0.1f);
    }

    internal static void ClearRoomAndLeave()
    {
        // Two hits kill an enemy at full health. 70 frames let the deaths finish before walking
        // 240 frames to the exit.
        foreach (var enemy in Enemies) { enemy.StartHit(); enemy.StartHit(); }
        World.Run(70);
        World.Run(240, "RightArrow");
    }

    [Fact]
    public void ClearedRoomsLeadToTheNextRoomAndTheFinalLevel()
    {
        StartRoom();
        // Walking right from the first room reaches RoomOne(Clone) without clearing it.
        World.Run(240, "RightArrow");
        Assert.Equal("RoomOne(Clone)", GameObject.FindGameObjectWithTag("Level").name);
        Place(World.Player.transform, -8, 0);
        ClearRoomAndLeave();
        var room = GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>();
        Assert.Equal("RoomTwo(Clone)", room.name);
        Assert.Equal("RoomTwo", room.thisLevel.name);
        Assert.Equal(3, Enemies.Length);

        ClearRoomAndLeave();
        var final = GameObject.FindGameObjectWithTag("FinalLevel").GetComponent<finalLevelManager>();
        Assert.Equal("FinalLevel", final.thisLevel.name);
        Assert.Null(GameObject.FindGameObjectWithTag("Level"));
    }
}
