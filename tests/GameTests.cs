/*
 * Drives the game through text commands sent to Host.Do (hold, wait, goto, aim, press, click,
 * axis) and through direct calls on Player, Enemy and Chest. It then checks the lines drawn into
 * Engine.screen, playing clips, counters and Time.timeScale. The constructor starts the host and
 * caches the Player, and the static helpers read back screen text, clips and the enemy list.
 * Engine, Time and Screen state is static, so the assembly attribute runs the tests one at a time.
 * The start values checked throughout are 80 health, 10 arrows and 5 bombs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, played through the example's level 0 and the engine's frame loop.
public class GameTests
{
    /// <summary>
    /// Set again for every test; tests read and overwrite its health, arrows and bombs directly.
    /// </summary>
    Player player;

    public GameTests()
    {
        // xUnit builds a new GameTests for each test, so each one starts from a fresh Host.Start.
        Host.Start();
        player = Find("Player").GetComponent<Player>();
    }

    static GameObject Find(string name) { return GameObject.Find(name); }
    /// <summary>
    /// Matches a substring of any drawn line, so "Press F" finds the whole prompt, while
    /// Assert.Contains needs an exact line.
    /// </summary>
    static bool Shows(string text) { return Engine.screen.Any(l => l.Contains(text)); }
    static string Clip(string name) { return Find(name).animation.Playing(); }
    /// <summary>
    /// Tests rely on this order: index 2 is the monster spawned after the first kill.
    /// </summary>
    static Enemy[] Monsters() { return Engine.Components<Enemy>().ToArray(); }

    // The orc's energy bar: the black box, then the green part sized by its health.
    static string[] Bar() { return Engine.screen.Where(l => l.StartsWith("Box")).Select(l => l.Split(' ')[2]).ToArray(); }

    [Fact]
    public void StartShowsHudStatusCrosshairAndTwoMonsters()
    {
        Assert.False(Screen.showCursor);
        Assert.Contains("  Label Health - 80%        Arrows - 10         Bombs - 5", Engine.screen);
        Assert.Contains("Label 10,10 200x20 Monsters Number: 20", Engine.screen);
        Assert.Contains("Label 10,30 200x20 Health: 80%", Engine.screen);
        Assert.Contains("Texture 496,368 32x32", Engine.screen);
        // Spawn points 0 and 1 hold the small and the big monster at start.
        Assert.Equal(Find("SpawnPoint0").transform.position, Find("MonsterSmall(Clone)").transform.position);
        Assert.Equal(Find("SpawnPoint1").transform.position, Find("MonsterBig(Clone)").transform.position);
    }

    [Fact]
    public void FireShootsAnArrowAndKillsTheMonsterInTheCrosshairAfterHalfTheClip()
    {
        Host.Do("hold Fire1");
        Assert.Equal(9, player.arrows);
        Assert.Equal("archer_combat_fire", Clip("human_archer_animation"));
        // A positive z velocity means the arrow flies forward along z.
        Assert.True(Find("Arrow(Clone)").rigidbody.velocity.z > 0);
        // The kill lands between 0.4 s and 0.6 s after the shot.
        Host.Do("wait 0.4");
        Assert.True(Shows("Monsters Number: 20"));
        Host.Do("wait 0.2");
        Assert.True(Shows("Monsters Number: 19"));
    }

    [Fact]
    public void ArrowsInFlightHurtAnOrcThreeTimesToKillIt()
    {
        Host.Do("aim -8 1.6 10");
        Host.Do("hold Fire1");
        Host.Do("wait 1.1");
        // An arrow that first hit the rock no longer hurts the orc that walks into it.
        GameObject orc = Find("OrcArcher1");
        orc.transform.position = Find("Arrow(Clone)").transform.position;
        Host.Do("goto 0 1 -140");
        orc.transform.position = new Vector3(0, 1, -150);
        Host.Do("aim 0 1 -150");
        // The black box and the green part are both 63 wide, so the orc standing on the lying
        // arrow took no damage.
        Assert.Equal(new[] { "63x9", "63x9" }, Bar());
        // Each shot gets 1.1 s, the same gap the other tests leave between attacks.
        for (int shot = 1; shot <= 2; shot++)
        {
            Host.Do("hold Fire1");
            Host.Do("wait 1.1");
        }
        // Two arrows took the green part from 63 to 21, 21 each, so the third empties it.
        Assert.Equal(new[] { "63x9", "21x9" }, Bar());
        Host.Do("hold Fire1");
        Host.Do("wait 0.1");
        Assert.Equal("knocked_over", Clip("OrcArcher1"));
        Host.Do("wait 1");
        // The knocked-over orc is gone about a second later.
        Assert.Null(Find("OrcArcher1"));
    }

    [Fact]
    public void SwordStrikesKillAnOrcInThreeAndAMonsterWithinReach()
    {
        // One sword strike at this spot kills a monster within 0.6 s.
        Host.Do("goto 0 1 24");
        Host.Do("hold Fire2");
        Assert.Equal("melee_attack_1", Clip("human_archer_animation"));
        Host.Do("wait 0.6");
        Assert.True(Shows("Monsters Number: 19"));
        Host.Do("goto 0 1 -140");
        Host.Do("aim 0 1 -150");
        Host.Do("wait 1");
        Host.Do("hold Fire2");
        // One strike takes 21 of 63, a third, as an arrow does.
        Assert.Equal(new[] { "63x9", "42x9" }, Bar());
        Host.Do("wait 1.1");
        Host.Do("hold Fire2");
        Host.Do("wait 1.1");
        Host.Do("hold Fire2");
        Assert.Equal("knocked_over", Clip("OrcArcher1"));
        int health = player.health;
        player.OnFire1();
        Host.Do("wait 0.5");
        Assert.Equal(health, player.health); // one hit more, and the dying orc still does nothing
        Host.Do("wait 0.6");
        Assert.Null(Find("OrcArcher1"));
    }

    [Fact]
    public void BombAfterItsFusePushesBodiesAndDestroysOrcsWithin30()
    {
        Host.Do("aim -8 1.6 10");
        Host.Do("hold Fire1");
        Host.Do("wait 1.1");
        // The orc stands 4 units from the player, well within 30 of the bomb, while OrcArcher2
        // stays where the level put it.
        Find("OrcArcher1").transform.position = new Vector3(-8, 1, 26);
        Host.Do("goto -8 1 22");
        Host.Do("aim -8 1.6 10");
        Host.Do("hold Bomb");
        Assert.Equal(4, player.bombs);
        // The fuse ends between 2.9 s and 3.1 s after the throw.
        Host.Do("wait 2.9");
        Assert.NotNull(Find("Bomb(Clone)"));
        Host.Do("wait 0.2");
        Assert.Null(Find("Bomb(Clone)"));
        Assert.Null(Find("OrcArcher1"));
        Assert.NotNull(Find("OrcArcher2"));
        Assert.NotNull(Find("Explosion(Clone)"));
        // The first arrow lay near the blast, so its velocity shows the push.
        Assert.NotEqual(Vector3.zero, Find("Arrow(Clone)").rigidbody.velocity);
    }

    [Fact]
    public void VerticalRunsNoInputIdlesAttacksBlockAndPauseIgnoresInput()
    {
        // The axis gives run for a moment; with no input over 0.1 s the archer idles again.
        Host.Do("axis Vertical 1");
        Assert.Equal("run", Clip("human_archer_animation"));
        Host.Do("wait 0.1");
        Assert.Equal("idle", Clip("human_archer_animation"));
        // A running melee attack keeps its clip against movement input.
        Host.Do("hold Fire2");
        Host.Do("axis Vertical 1");
        Assert.Equal("melee_attack_1", Clip("human_archer_animation"));
        Host.Do("wait 1.1");
        // While paused, the same axis input leaves the archer idle.
        Host.Do("press escape");
        Host.Do("axis Vertical 1");
        Assert.Equal("idle", Clip("human_archer_animation"));

        // The third AudioSource on the player is the one these checks treat as footsteps.
        AudioSource footsteps = player.GetComponents<AudioSource>()[2];
        player.OnMoving();
        Assert.Equal("run", Clip("human_archer_animation"));
        Assert.True(footsteps.isPlaying);
        player.OnIdle();
        Assert.Equal("idle", Clip("human_archer_animation"));
        Assert.False(footsteps.isPlaying);
        // The game is still paused, yet direct handler calls take effect, unlike the inputs sent
        // through Host.Do above.
        player.OnFire1();
        Assert.Equal(9, player.arrows);
        Assert.Equal("archer_combat_fire", Clip("human_archer_animation"));
        player.OnFire2();
        Assert.Equal("melee_attack_1", Clip("human_archer_animation"));
    }

    [Fact]
    public void MonstersChaseGrowlAndStrikeUntilThePlayerHasLost()
    {
        Host.Do("wait 1");
        GameObject monster = Find("MonsterSmall(Clone)");
        Assert.Equal("run", Clip("MonsterSmall(Clone)"));
        Assert.True(monster.transform.position.z < 30);
        bool growled = false;
        // Playing state is OR-ed across frames because a growl may sound only during some of them.
        for (int frame = 0; frame < 1000; frame++)
        {
            Engine.Frame();
            growled |= monster.GetComponent<AudioSource>().isPlaying;
        }
        Assert.True(growled);
        Assert.True(Shows("You Lost!"));
        int health = player.health;
        Assert.True(health <= 0);
        // Once lost, three more seconds bring no damage, and the monster stands idle.
        Host.Do("wait 3");
        Assert.Equal(health, player.health);
        Assert.Equal("idle", Clip("MonsterSmall(Clone)"));
    }

    [Fact]
    public void KillsCountDownSpawnInTurnsUpTo20AndWin()
    {
        // Kill at once brings a new small monster in at SpawnPoint2, the next point in turn.
        Monsters()[0].Kill();
        Assert.Equal(Find("SpawnPoint2").transform.position, Monsters()[2].transform.position);
        Assert.Equal("MonsterSmall(Clone)", Monsters()[2].gameObject.name);
        Host.Do("wait 0.1");
        Assert.True(Shows("Monsters Number: 19"));
        Assert.Equal("knock_over", Clip("MonsterSmall(Clone)"));
        // After 8 s the dead body is gone and only two monsters remain.
        Host.Do("wait 8");
        Assert.Equal(2, Monsters().Length);
        // Each pass kills the first monster whose collider is still enabled. The cap of 30 keeps
        // the loop finite if spawning stalls.
        for (int kill = 0; kill < 30 && Monsters().Any(m => m.collider.enabled); kill++)
        {
            Monsters().First(m => m.collider.enabled).Kill();
            Engine.Frame();
        }
        // Killed bodies stay listed for a while, so 19 Enemy components remain while the counter
        // reads 0.
        Assert.Equal(19, Monsters().Length);
        Assert.True(Shows("Monsters Number: 0"));
        Assert.True(Shows("You Won!"));
    }

    [Theory]
    [InlineData("goto 0 1 -140")] // the orc's sword
    [InlineData("goto 0 1 -110")] // the orc's arrow
    public void HealthAtZeroFromAnOrcLosesTheGame(string place)
    {
        // With 10 health, one sword hit (20) or one arrow (10) ends the game.
        player.health = 10;
        Host.Do(place);
        Host.Do("wait 1");
        Assert.True(player.health <= 0);
        Assert.True(Shows("You Lost!"));
    }

    [Fact]
    public void OrcsShootWithin50StrikeWithin15AndChaseUpTo120()
    {
        // With the player at the start, the orc stays idle at its post.
        Host.Do("wait 0.5");
        Assert.Equal(new Vector3(0, 1, -150), Find("OrcArcher1").transform.position);
        Assert.Equal("idle", Clip("OrcArcher1"));
        // At -35 the player is 115 from the orc, inside 120, so it runs toward them.
        Host.Do("goto 0 1 -35");
        Host.Do("wait 1");
        Assert.Equal("run", Clip("OrcArcher1"));
        Assert.True(Find("OrcArcher1").transform.position.z > -149);
        // At -110 the distance is 40, inside 50, so the orc shoots.
        Host.Do("goto 0 1 -110");
        Host.Do("aim 0 1 -150");
        Host.Do("wait 0.1");
        Assert.Equal("archer_fire_shot", Clip("OrcArcher1"));
        Assert.True(Bar().Length == 2);
        // Waits up to 100 frames for the orc's arrow to land, 80 to 70.
        for (int frame = 0; frame < 100 && player.health == 80; frame++)
            Engine.Frame();
        Assert.Equal(70, player.health);
        // The orc's arrow is removed once it hits.
        Assert.Null(Find("EnemyArrow(Clone)"));
        // At -136 the distance is 14, inside 15, so the sword strikes at once, 70 to 50.
        Host.Do("goto 0 1 -136");
        Assert.Equal(50, player.health);
    }

    [Theory]
    [InlineData("Arrows", "goto 18 1 0", 0, 10, 0)]
    [InlineData("Bombs", "goto -18 1 0", 0, 0, 3)]
    [InlineData("Herbs", "goto 0 1 -18", 30, 0, 0)]
    public void ChestOpensOnceAndGrantsItsResource(string resource, string place, int health, int arrows, int bombs)
    {
        Host.Do(place);
        // The prompt shows only near the chest and goes away when the player moves off.
        Assert.True(Shows("Press F to Open the Chest"));
        Host.Do("goto 0 1 0");
        Assert.False(Shows("Press F"));
        Host.Do(place);
        Host.Do("press f");
        Assert.Equal("open", Clip("Chest" + resource));
        Host.Do("wait 2.1");
        // Only one grant is nonzero per row, so the sum is that chest's amount, for example 30 for
        // Herbs.
        Assert.Contains("  Label Resource:    " + resource, Engine.screen);
        Assert.Contains("  Label Amount:      " + (health + arrows + bombs), Engine.screen);
        // The reward panel pauses time, shows the cursor and hides the HUD.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Screen.showCursor);
        Assert.False(Shows("Health - "));
        Host.Do("click OK");
        // For the Bombs row this is 80, 10 and 5 + 3 = 8.
        Assert.Equal(new[] { 80 + health, 10 + arrows, 5 + bombs }, new[] { player.health, player.arrows, player.bombs });
        Assert.Equal(1, Time.timeScale);
        Host.Do("goto 0 1 0");
        // An opened chest gives no prompt, and F brings no second panel.
        Host.Do(place);
        Assert.False(Shows("Press F"));
        Host.Do("press f");
        Host.Do("wait 2.1");
        Assert.False(Shows("Resource:"));
    }

    [Fact]
    public void EscapePausesAndMenuResumesRestartsAndQuits()
    {
        Host.Do("press escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Screen.showCursor);
        Assert.False(Find("Main Camera").GetComponent<MouseLook>().enabled);
        Assert.False(player.GetComponent<MouseLook>().enabled);
        // Aiming while paused leaves the camera rotation unchanged.
        Host.Do("aim 10 1.6 10");
        Assert.Equal(Quaternion.identity, Find("Main Camera").transform.rotation);
        Assert.True(Shows("Button Resume") && Shows("Button Restart") && Shows("Button Quit"));
        Host.Do("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Screen.showCursor);
        Assert.True(Find("Main Camera").GetComponent<MouseLook>().enabled);
        // Fire after resuming does not bring the menu back.
        Host.Do("hold Fire1");
        Assert.False(Shows("Button Resume"));
        Host.Do("press escape");
        // Restart gives back all 10 arrows, though one was shot before.
        Host.Do("click Restart");
        Host.Do("wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shows("Arrows - 10"));
        Host.Do("press escape");
        Host.Do("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EndScreenPlayAgainStartsAFreshGame()
    {
        player.health = 10;
        // Hurt with 10 health drops it to zero and brings up the loss box.
        player.Hurt();
        Host.Do("wait 0.1");
        Assert.Contains("  Box You Lost!", Engine.screen);
        Assert.True(Screen.showCursor);
        Host.Do("click Play Again");
        Host.Do("wait 0.1");
        Assert.False(Shows("You Lost!"));
        Assert.True(Shows("Health: 80%"));
        Assert.False(Screen.showCursor);
    }

    // The rules that the jobs rest on.

    [Fact]
    public void FireAndBombWithNoneLeftDoNothing()
    {
        player.arrows = 0;
        player.bombs = 0;
        Host.Do("hold Fire1");
        Host.Do("wait 1.1");
        Host.Do("hold Bomb");
        Assert.Null(Find("Arrow(Clone)"));
        Assert.Null(Find("Bomb(Clone)"));
        Assert.Equal(new[] { 0, 0 }, new[] { player.arrows, player.bombs });
        // No arrow flew, so the counter is still 20.
        Assert.True(Shows("Monsters Number: 20"));
    }

    [Fact]
    public void AChestWhoseResourceMatchesNoNameGrantsNothing()
    {
        Find("ChestArrows").GetComponent<Chest>().resource = "Gold";
        Host.Do("goto 18 1 0");
        Host.Do("press f");
        Host.Do("wait 2.1");
        Host.Do("click OK");
        // An unknown resource adds nothing, yet OK still resumes time.
        Assert.Equal(new[] { 80, 10, 5 }, new[] { player.health, player.arrows, player.bombs });
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void APauseHoldsTheBombsFuse()
    {
        Host.Do("hold Bomb");
        Host.Do("press escape");
        // Five paused seconds pass without the fuse ending; after resuming, 3 s is enough.
        Host.Do("wait 5");
        Assert.NotNull(Find("Bomb(Clone)"));
        Host.Do("click Resume");
        Host.Do("wait 3");
        Assert.Null(Find("Bomb(Clone)"));
    }
}
