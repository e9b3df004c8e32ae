/*
 * Checks the game's level rules by playing through the menu with Play's helpers and reading back
 * what the scene shows: shots, hits, health, waves, results, pause, grenades and the duel. Each
 * test gets a fresh game from Play's constructor and moves time on only through Do, so every time
 * in an assert is counted from the waits just before it.
 */
using System.Linq;
using Game;
using GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    /// <summary>
    /// Gives the body of the shooter's shot found last among those still dynamic, or null when none
    /// flies; a stuck arrow turns kinematic and drops out, which is how tests tell a flying shot
    /// from a landed one. The owner tag comes from the Arrow, else from the Grenade.
    /// </summary>
    static Rigidbody2D Flying<T>(string shooter) where T : MonoBehaviour
    {
        return All<T>().Select(p => p.GetComponent<Rigidbody2D>())
            .LastOrDefault(b => b.bodyType == RigidbodyType2D.Dynamic && (b.GetComponent<Arrow>()?.rootTag ?? b.GetComponent<Grenade>().rootTag) == shooter);
    }

    /// <summary>
    /// No arrow is loaded before 1.5 s have passed. A drag of (-0.5, 0.5) should set the arrow to
    /// -0.25, the string centre to -0.75, raise the hand 0.2 and turn the player to 330°, which is
    /// -30°. Release should send the arrow at speed 4.5 along -30°.
    /// </summary>
    [Fact]
    public void BowReloadsPullsAimsAndFiresAlongTheAim()
    {
        Level();
        var controller = Find<PlayerController>();
        var spawn = controller.transform.Find("ArrowSpawn");
        Do("touch");
        Assert.Equal(0, spawn.childCount);
        Do("wait 1.5", "touch");
        var arrow = spawn.GetChild(0);
        Do("drag -0.5 0.5");
        var bowstring = controller.GetComponentInChildren<Bowstring>();
        Assert.Equal(-0.25f, arrow.localPosition.x, 3);
        Assert.Equal(-0.75f, bowstring.CenterBind.localPosition.x, 3);
        Assert.Equal(0.2f, controller.L_Hand.Find("Hand").localPosition.y, 3);
        Assert.Equal(330f, controller.transform.eulerAngles.z, 2);
        Do("release");
        var body = arrow.GetComponent<Rigidbody2D>();
        Assert.Null(arrow.parent);
        Assert.Equal(4.5f, body.velocity.magnitude, 2);
        Assert.Equal(-30f, Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg, 1);
        Assert.Equal(1, LevelManager.Instance.shots);
        var line = bowstring.GetComponent<LineRenderer>();
        Assert.Equal(bowstring.CenterBind.position, line.GetPosition(1));
        Assert.Equal(bowstring.topBind.position, line.GetPosition(0));
    }

    /// <summary>
    /// A body hit takes a 3 HP enemy to 2 and counts a hit, and the arrow sticks under Body. A drag
    /// with no touch first fires nothing, so shots stays 1. The player's own arrow on its own head
    /// costs nothing.
    /// </summary>
    [Fact]
    public void ArrowsCostOneOnTheBodyAndThreeOnTheHeadAndStick()
    {
        Level();
        var enemy = Figure("Enemy");
        Shoot();
        var arrow = Flying<Arrow>("Player");
        Do("hit enemy1");
        Assert.Equal(2, enemy.curHP);
        Assert.Equal(1, LevelManager.Instance.hits);
        Assert.True(arrow.isKinematic);
        Assert.Equal(0f, arrow.velocity.magnitude);
        Assert.Equal("Body", arrow.transform.parent.name);
        Assert.NotNull(arrow.transform.parent.Find("Effect(Clone)"));
        Do("wait 1.6", "drag -1 0", "release");
        Assert.Equal(1, LevelManager.Instance.shots);
        Assert.Equal("Body", arrow.transform.parent.name);
        Shoot();
        Do("hit enemy1/Head");
        Assert.True(enemy.dead);
        Assert.Equal("Headshot", Text("HitText(Clone)"));
        Shoot();
        var player = Figure("Player");
        Physics2D.Touch(Flying<Arrow>("Player").GetComponent<Collider2D>(), player.transform.Find("Head").GetComponent<Collider2D>(), Vector2.zero, Vector2.zero);
        Assert.Equal(player.maxHP, player.curHP);
    }

    /// <summary>
    /// No enemy arrow flies at 1.8 s, but one does by 2.1 s, heading toward negative x. A head hit
    /// takes the player from 5 to 2 HP, so 5 − 3 = 2.
    /// </summary>
    [Fact]
    public void EnemyAimsAtThePlayerAndItsArrowHurts()
    {
        Level();
        Do("wait 1.8");
        Assert.Null(Flying<Arrow>("Enemy"));
        Do("wait 0.3");
        Assert.True(Flying<Arrow>("Enemy").velocity.x < 0);
        Do("hit player/Head");
        Assert.Equal(2, Figure("Player").curHP);
    }

    /// <summary>
    /// The kill leaves time at 1 for 4.9 s and at 0 by 5.1 s. One hit from one shot shows 100%, and
    /// Next opens wave 2 with the countdown at 3.
    /// </summary>
    [Fact]
    public void LastEnemyDeathWinsTheWaveAndNextStartsTheNext()
    {
        Level();
        Shoot();
        Do("hit enemy1/Head", "wait 4.9");
        Assert.Equal(1f, Time.timeScale);
        Do("wait 0.2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Win", Text("Result"));
        Assert.Equal("100%", Text("Accuracy"));
        Do("press Next");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("2", Text("Wave"));
        Assert.Equal("3", Text("Counter"));
        Assert.False(LevelManager.Instance.active);
    }

    /// <summary>
    /// curWave is set by hand. From 9, one spawn leaves one enemy and logs Level10, and the next
    /// leaves two. From 20, a spawn leaves three enemies, each at least 4.5 apart. The loop waits
    /// 0.02 s after destroying the enemies so only new ones are counted, and over the rounds enemy
    /// HP must take exactly the values 3, 4 and 5.
    /// </summary>
    [Fact]
    public void WavesGrowEveryTenWavesAndLaterOnesBringStrongerEnemies()
    {
        Level();
        var spawner = Find<Spawner>();
        spawner.curWave = 9;
        spawner.SpawnEnemies();
        Assert.Single(All<EnemyController>());
        Assert.Contains("analytics: screen Level10", Log());
        spawner.SpawnEnemies();
        Assert.Equal(2, All<EnemyController>().Length);
        Assert.All(All<StickMan>(), f => Assert.Equal(f.CompareTag("Enemy") ? 3 : 5, f.maxHP));
        spawner.curWave = 20;
        spawner.SpawnEnemies();
        var enemies = All<EnemyController>();
        Assert.Equal(3, enemies.Length);
        Assert.All(enemies, e => Assert.All(enemies.Where(o => o != e), o => Assert.True(Vector2.Distance(e.transform.position, o.transform.position) >= 4.5f)));
        var kinds = enemies.Select(e => e.transform.root.GetComponent<StickMan>().maxHP).ToList();
        for (int i = 0; i < 10; i++)
        {
            foreach (var e in All<EnemyController>()) Object.Destroy(e.transform.root.gameObject);
            Do("wait 0.02");
            spawner.SpawnEnemies();
            kinds.AddRange(All<StickMan>().Where(f => f.CompareTag("Enemy")).Select(f => f.maxHP));
        }
        Assert.Equal(new[] { 3, 4, 5 }, kinds.Distinct().OrderBy(k => k));
    }

    /// <summary>
    /// Uses the menu directly so the countdown can be read: 3, then 2 a second later, with the
    /// timer at 0.0. 1.6 s later play is active, and after a further second the timer reads about
    /// 1. A paused second adds nothing.
    /// </summary>
    [Fact]
    public void CounterHoldsPlayThenTheTimerCountsOnlyWhilePlaying()
    {
        Do("wait 0.1", "press Single player", "wait 0.5", "press Bow", "wait 0.5");
        Assert.Equal("3", Text("Counter"));
        Do("wait 1");
        Assert.Equal("2", Text("Counter"));
        Assert.False(LevelManager.Instance.active);
        Assert.Equal("0.0", Text("Timer"));
        Do("wait 1.6");
        Assert.True(LevelManager.Instance.active);
        Assert.Null(GameObject.Find("Counter"));
        Do("wait 1");
        Assert.InRange(float.Parse(Text("Timer"), System.Globalization.CultureInfo.InvariantCulture), 0.8f, 1.2f);
        Do("press Pause", "wait 1");
        Assert.InRange(float.Parse(Text("Timer"), System.Globalization.CultureInfo.InvariantCulture), 0.8f, 1.2f);
    }

    /// <summary>
    /// A body hit takes the player from 5 to 4 HP. Wave 2 brings no heart. The loop starts up to
    /// ten more waves until a heart appears, which must be at wave 3 or later, and shooting it
    /// heals to 5 and destroys it.
    /// </summary>
    [Fact]
    public void HurtPlayerMayGetAHeartFromWaveThreeAndItsArrowHeals()
    {
        Level();
        var player = Figure("Player");
        Do("wait 2.1", "hit player");
        Assert.Equal(4, player.curHP);
        LevelManager.Instance.StartNextWave();
        Assert.Null(Find<Heart>());
        for (int i = 0; i < 10 && !Find<Heart>(); i++) LevelManager.Instance.StartNextWave();
        Assert.True(Find<Spawner>().curWave >= 3);
        var heart = Find<Heart>();
        Do("wait 3");
        Shoot();
        Do("hit heart");
        Assert.Equal(5, player.curHP);
        Assert.False(heart);
    }

    /// <summary>
    /// The bare Log call empties the log, so the last check sees only what Retry logs. Retry
    /// reloads BowMode with a new LevelManager.
    /// </summary>
    [Fact]
    public void PlayerDeathFailsTheLevelAndRetryReloadsIt()
    {
        Level();
        Do("wait 2.1", "hit player/Head", "wait 4", "hit player/Head");
        Assert.True(Figure("Player").dead);
        Do("wait 5.1");
        Assert.Equal("Fail", Text("Result"));
        Assert.NotNull(GameObject.Find("Retry"));
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Null(GameObject.Find("Next"));
        var manager = LevelManager.Instance;
        Log();
        Do("press Retry");
        Assert.Equal("BowMode", Scene);
        Assert.NotEqual(manager, LevelManager.Instance);
        Assert.Contains("ads: interstitial shown", Log());
    }

    /// <summary>
    /// The pause panel shows 0% because no shot was fired. It has Next, which resumes, and no
    /// Result.
    /// </summary>
    [Fact]
    public void PauseStopsTimeNextResumesAndRestartReloads()
    {
        Level();
        Do("press Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("0%", Text("Accuracy"));
        Assert.NotNull(GameObject.Find("Next"));
        Assert.Null(GameObject.Find("Result"));
        Do("press Next");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PausePanel"));
        var manager = LevelManager.Instance;
        Do("press Restart");
        Assert.NotEqual(manager, LevelManager.Instance);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Two touches still load only one grenade. A grenade on the ground remains at 0.9 s and is
    /// gone by 1.1 s. A grenade on the enemy goes off at once, killing it without hurting the
    /// player. A second blast makes the dead Body move and unhinges it.
    /// </summary>
    [Fact]
    public void GrenadesExplodeOnFiguresAtOnceElseAfterASecondAndFlingDeadBodies()
    {
        Level("Single player", "Grenades");
        var enemy = Figure("Enemy");
        var player = Figure("Player");
        Do("wait 1.6", "touch", "touch");
        Assert.Equal(1, Find<PlayerController>().transform.Find("GrenadeSpawn").childCount);
        Do("drag -1 0", "release");
        var grenade = Flying<Grenade>("Player");
        Do("hit ground -20 -9", "wait 0.9");
        Assert.True(grenade);
        Do("wait 0.2");
        Assert.False(grenade);
        Assert.True(Flying<Grenade>("Enemy"));
        Shoot();
        grenade = Flying<Grenade>("Player");
        Do("hit enemy1");
        Assert.False(grenade);
        Assert.True(enemy.dead);
        Assert.Equal(1, LevelManager.Instance.hits);
        Assert.Equal(player.maxHP, player.curHP);
        Shoot();
        Do("hit enemy1/Head");
        var body = enemy.transform.Find("Body");
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.magnitude > 0);
        Assert.False(body.GetComponent<HingeJoint2D>().enabled);
    }

    /// <summary>
    /// The blast has force 10 at the origin and radius 2. The body at 0.5 gets speed 0.15 along +x,
    /// while the body at 2.5, beyond the radius, gets nothing.
    /// </summary>
    [Fact]
    public void ExplosionForceFallsOffToNothingAtItsRadius()
    {
        var near = new GameObject("near", typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
        var far = new GameObject("far", typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
        near.position = new Vector2(0.5f, 0);
        far.position = new Vector2(2.5f, 0);
        Grenade.AddExplosionForce(near, 10, Vector3.zero, 2);
        Grenade.AddExplosionForce(far, 10, Vector3.zero, 2);
        Assert.Equal(0.15f, near.velocity.x, 4);
        Assert.Equal(0f, far.velocity.magnitude);
    }

    /// <summary>
    /// An arrow stuck in the ground is removed between 2.9 and 3.1 s after landing. On a dead body,
    /// a contact whose last argument is 2 keeps the hinge; with 3 it turns the hinge off and adds
    /// an Effect.
    /// </summary>
    [Fact]
    public void BordersHoldArrowsAndFastDeadPartsBleedAndLoseTheirJoint()
    {
        Level();
        Shoot();
        var arrow = Flying<Arrow>("Player");
        Do("hit ground");
        Assert.Equal("ground", arrow.transform.parent.name);
        Assert.True(arrow.isKinematic);
        Do("wait 2.9");
        Assert.True(arrow);
        Do("wait 0.2");
        Assert.False(arrow);
        Shoot();
        Do("hit enemy1/Head");
        var body = Figure("Enemy").transform.Find("Body");
        Do("hit enemy1/Body ground 2");
        Assert.True(body.GetComponent<HingeJoint2D>().enabled);
        Do("hit enemy1/Body ground 3");
        Assert.False(body.GetComponent<HingeJoint2D>().enabled);
        Assert.NotNull(body.Find("Effect(Clone)"));
    }

    /// <summary>
    /// A head hit leaves the player at 2 of 5 HP, which shows as a 0.4 bar. A second head hit
    /// scores the enemy 1, and the player stands again 3.7 s later. Each of the five rounds must
    /// raise the player's score by one, and the fifth ends the duel with Win.
    /// </summary>
    [Fact]
    public void DuelScoresEachDeathRespawnsAndEndsAtFivePoints()
    {
        Level("Multiplayer", "Bow");
        var panel = Find<ScorePanel>();
        Assert.Contains(Text("Enemy name"), new[] { "Robin", "Will", "Tell" });
        Assert.Equal("0", Text("Player score"));
        Do("wait 1.1", "hit player/Head");
        Assert.Equal(0.4f, panel.playerHPBar.GetComponent<Image>().fillAmount, 3);
        Do("wait 3", "hit player/Head");
        Assert.Equal("1", Text("Enemy score"));
        Do("wait 3.7");
        Assert.False(Figure("Player").dead);
        for (int round = 1; round <= 5; round++)
        {
            Shoot();
            Do("hit enemy1/Head");
            Assert.True(panel.playerTimer.GetComponent<Image>().fillAmount < 0.1f);
            Assert.Equal(round.ToString(), Text("Player score"));
            Do("wait 3.7");
        }
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Win", Text("Result"));
    }
}
