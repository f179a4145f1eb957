/*
 * Plays the game end to end through text commands. Each test builds a fresh scene and feeds lines
 * such as wait, click, touch, release and key to Program.Run. It then checks the game state, the
 * console lines the game prints for sounds and ads, the GUI calls recorded in GUI.drawn, and the
 * live objects in Engine.Objects. Console, GUI.drawn and PlayerPrefs are static and shared, which
 * is why the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each job of the game on the example's scene, played with the example's commands.
public class JobTests
{
    /// <summary>
    /// Receives everything the game writes to the console once the constructor redirects output
    /// here; Said drains it.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly GameController game = Scene.Build();
    /// <summary>
    /// Field initializers run in order, so the scene from the line above already exists when the
    /// player object is looked up by name.
    /// </summary>
    readonly PlayerControl hero = (PlayerControl)GameObject.Find("Player").GetComponent(typeof(PlayerControl));

    public JobTests() { Console.SetOut(output); }

    /// <summary>
    /// Every command must make Program.Run return true, otherwise the test fails at that line.
    /// </summary>
    void Run(params string[] lines) { foreach (string line in lines) Assert.True(Program.Run(line)); }
    /// <summary>
    /// Starts a game from the title: the first frame draws the buttons, the click hits the play
    /// button, and 3.1 s passes the 3 s demo phase (Job04 shows demo still at 2.9 s and play at 3.1
    /// s).
    /// </summary>
    void Play() => Run("wait 0", "click 700 560", "wait 3.1");

    // What the game printed since the last call.
    string Said()
    {
        string said = output.ToString();
        // Clearing the buffer is what makes the next call return only newer output.
        output.GetStringBuilder().Clear();
        return said;
    }

    /// <summary>
    /// Both style and text must match exactly, so with the default empty text only labels drawn
    /// with empty text count.
    /// </summary>
    bool Drew(string style, string text = "") => GUI.drawn.Any(d => d.style == style && d.text == text);
    /// <summary>
    /// One icon is drawn per remaining life, so this reads the lives shown by the HUD.
    /// </summary>
    int Icons => GUI.drawn.Count(d => d.style == "playerLifeStyle");
    /// <summary>
    /// Instantiated copies carry the "(Clone)" suffix; objects no longer live are left out, so
    /// destroyed ones disappear from the result.
    /// </summary>
    Transform[] Spawned(string name) => Engine.Objects.Where(o => o.live && o.name == name + "(Clone)").Select(o => o.transform).ToArray();
    float FromHero(Transform t) => Vector3.Distance(t.position, hero.transform.position);

    // Keeps one kind of enemy, waits for the first two, and puts the first at a distance in front of the hero.
    Transform EnemyAt(int type, float distance)
    {
        // The index refers to the original prefab array; after this line it is the only entry, so
        // every spawn during the test is of that type.
        game.enemyPrefabs = new[] { game.enemyPrefabs[type] };
        Play();
        // Spawns come at 5 s after play starts (Job08 finds none at 4.8 s and two at 5.0 s).
        Run("wait 5");
        Transform enemy = (Transform)game.enemies[0];
        // Play has put the hero at the origin, so the enemy ends up exactly this far from him
        // along z.
        enemy.position = new Vector3(0, 0, distance);
        return enemy;
    }

    /// <summary>
    /// A hero at y -11 counts as dead: the death clip plays on the next frame and the game-over
    /// screen follows 3.1 s later (Job14).
    /// </summary>
    void Fall() => hero.transform.position = new Vector3(0, -11, 0);

    [Fact]
    public void Job01_TitleWithItsButtonsThenAnInterstitial3sOn()
    {
        Run("wait 0");
        Assert.Equal("title", game.gameState);
        Assert.True(Drew("titleStyle") && Drew("playButtonStyle") && Drew("moreGamesButtonStyle") && Drew("musicToggleButtonStyle"));
        Run("wait 2.9");
        // The ads SDK reports its start by 2.9 s, and the interstitial only after 3 s.
        Assert.Equal("ads: SDK started\n", Said());
        Run("wait 0.2");
        Assert.Equal("ads: interstitial shown\n", Said());
    }

    [Fact]
    public void Job02_MusicButtonMutesAndUnmutesAndAMutedStartStaysPaused()
    {
        AudioSource music = (AudioSource)game.GetComponent(typeof(AudioSource));
        // 980,30 hits the music toggle, which flips the stored mute flag and the music together.
        Run("wait 0", "click 980 30");
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        Assert.False(music.isPlaying);
        Run("click 980 30");
        Assert.Equal(0, PlayerPrefs.GetInt("mute"));
        Assert.True(music.isPlaying);

        GameController muted = Scene.Build();
        // The flag is written after the new scene is built but before its first frame, so it is
        // already set when that frame runs.
        PlayerPrefs.SetInt("mute", 1);
        Run("wait 0");
        Assert.False(((AudioSource)muted.GetComponent(typeof(AudioSource))).isPlaying);
    }

    [Fact]
    public void Job03_MoreGamesShowsAnInterstitialAndAClickBesideButtonsDoesNothing()
    {
        Run("wait 0");
        Said();
        // 700,720 lies below all buttons, so nothing is printed.
        Run("click 700 720");
        Assert.Equal("", Said());
        Run("click 700 660");
        Assert.Equal("sound clickSound\nads: interstitial shown\n", Said());
        Assert.Equal("title", game.gameState);
    }

    [Fact]
    public void Job04_PlayAndPlayAgainStartAGameThroughTheInstructions()
    {
        Run("wait 0");
        // Moving the hero off the origin first proves that starting a game puts him back at zero.
        hero.transform.position = new Vector3(5, 0, 5);
        Run("click 700 560");
        Assert.Equal("demo", game.gameState);
        Assert.True(game.instructions.active);
        Assert.Equal(Vector3.zero, hero.transform.position);
        Run("wait 2.9");
        Assert.Equal("demo", game.gameState);
        Run("wait 0.2");
        Assert.Equal("play", game.gameState);
        Assert.False(game.instructions.active);
        Assert.True(Drew("customScoreLabel", "SCORE: 0"));
        Assert.Equal(3, Icons);

        Run("wait 5");
        Fall();
        // After the fall, 3.1 s reaches the game-over screen, whose play-again button at 700,620
        // starts a new game with lives reset to 3.
        Run("wait 3.1", "click 700 620");
        Assert.Equal("demo", game.gameState);
        Assert.Equal(3, game.lives);
        Assert.Equal(Vector3.zero, hero.transform.position);
    }

    [Fact]
    public void Job05_StickTurnsTheHeroAwayFromItAndRunsHimAndNoFingerStandsHim()
    {
        Play();
        // A finger at 140,230 deflects the stick to y 0.9; the hero runs the opposite way, toward
        // negative z, and faces there.
        Run("touch 140 230", "wait 1");
        Assert.Equal(0.9f, hero.moveJoystick.position.y, 3);
        Assert.True(hero.transform.position.z < -2);
        Assert.Equal(-1f, hero.transform.forward.z, 2);
        Assert.Equal("player_melees_run", hero.animation.clip);
        // The extra frame after release lets the hero stop before his position is recorded, so the
        // second check sees no drift.
        Run("release", "wait 0");
        Vector3 stood = hero.transform.position;
        Run("wait 1");
        Assert.Equal(stood, hero.transform.position);
        Assert.Equal("player_melees_stand01", hero.animation.clip);
    }

    [Fact]
    public void Job06_PunchWithEffectsNearItsEndAndALockout()
    {
        Play();
        Said();
        Run("key k");
        Assert.True(hero.GetComponent<Animator>().GetBool("Punch"));
        Assert.Equal("sound punchSound\n", Said());
        Assert.Empty(Spawned("Bullet"));
        // A second press 0.5 s in makes no sound, so it is ignored. At 0.8 s there is still no
        // effect, and it appears by 0.95 s.
        Run("wait 0.5", "key k", "wait 0.3");
        Assert.Equal("", Said());
        Assert.Empty(Spawned("PunchEffect"));
        Run("wait 0.15");
        Assert.NotEmpty(Spawned("PunchEffect"));
        // By 2.65 s after the first press the lockout has ended and a new punch is accepted.
        Run("wait 1.7", "key k");
        Assert.Equal("sound punchSound\n", Said());
    }

    [Fact]
    public void Job07_KickWithItsEffectAndALockout()
    {
        Play();
        Said();
        Run("key l");
        Assert.Equal("player_melees_attack", hero.animation.clip);
        Assert.Single(Spawned("KickEffect"));
        Assert.Equal("sound kickSound\n", Said());
        // One second after a kick both kick and punch are still locked out: no sound and no second
        // effect.
        Run("wait 1", "key l", "key k");
        Assert.Equal("", Said());
        Assert.Single(Spawned("KickEffect"));
    }

    [Fact]
    public void Job08_TwoEnemiesEveryFiveSecondsAwayFromTheHeroAndTheCarAtCarPoints()
    {
        Transform car = game.enemyPrefabs[1];
        game.enemyPrefabs = new[] { game.enemyPrefabs[0] };
        Play();
        // With the hero in a corner at 14,0,14, the check below shows that the first spawns still
        // land at least 10 units away.
        hero.transform.position = new Vector3(14, 0, 14);
        Run("wait 4.8");
        Assert.Equal(0, game.enemies.length);
        Run("wait 0.2");
        Assert.Equal(2, game.enemies.length);
        foreach (Transform enemy in game.enemies) Assert.True(FromHero(enemy) >= 10);

        game.enemyPrefabs = new[] { car };
        Run("wait 5");
        Assert.Equal(4, game.enemies.length);
        // The two newest spawns are cars; their distance from the origin is compared after
        // rounding to whole units.
        foreach (Transform enemy in game.enemies.slice(2)) Assert.Equal(28.3f, Vector3.Distance(enemy.position, Vector3.zero), 0);
    }

    [Fact]
    public void Job09_EnemiesWalkUpAndStrikeEveryIntervalEachCostingALife()
    {
        Transform enemy = EnemyAt(0, 4);
        // After 4 s the walker stops 1.4 to 1.5 units from the hero without having struck yet.
        Run("wait 4");
        Assert.InRange(FromHero(enemy), 1.4f, 1.5f);
        Assert.Equal(3, game.lives);
        // The first strike lands at 4.2 s, then one every 2 s: lives go 3, 2, 1, 0, and the death
        // clip plays at zero.
        Run("wait 0.2");
        Assert.Equal(2, game.lives);
        Run("wait 2");
        Assert.Equal(1, game.lives);
        Run("wait 2");
        Assert.Equal(0, game.lives);
        Assert.Equal("player_melees_death", hero.animation.clip);
    }

    [Fact]
    public void Job10_RocketManFiresAMissileThatCostsALifeOnlyWithin3()
    {
        EnemyAt(1, 9);
        Run("wait 3");
        Transform missile = Spawned("Missile").Single();
        // The hero steps off the origin before the missile lands, so its explosion costs nothing;
        // a later missile 2 s on does cost a life.
        hero.transform.position = new Vector3(3.2f, 0, 3);
        Run("wait 1.5");
        // Casting a destroyed Unity object to bool gives false.
        Assert.False((bool)missile);
        Assert.Single(Spawned("Explosion"));
        Assert.Equal(3, game.lives);
        Run("wait 2");
        Assert.Equal(2, game.lives);
    }

    [Fact]
    public void Job11_KickedRocketManIsStunnedThenDiesBurnsAndGoes()
    {
        Transform car = EnemyAt(1, 1.8f);
        Run("wait 0.1");
        Assert.Empty(Spawned("HitEffect"));
        Run("key l");
        Said();
        // The kick is resolved on this frame: hit effect, hit sound, a stunned rocket man and 10
        // points.
        Run("wait 0");
        Assert.Single(Spawned("HitEffect"));
        Assert.Contains("sound hitSound", Said());
        Assert.Equal("player_rocket_combat", car.Find("RocketMan").animation.clip);
        Assert.True(Drew("customScoreLabel", "SCORE: 10"));
        // Half a second later the rocket man dies and the fire is shown, bringing the score to 30;
        // 4 s after that the car is destroyed, leaving only the second spawn.
        Run("wait 0.5");
        Assert.False(car.Find("RocketMan").active);
        Assert.True(car.Find("Fire").active);
        Assert.Single(Spawned("DeathEffect"));
        Assert.True(Drew("customScoreLabel", "SCORE: 30"));
        Run("wait 4");
        Assert.False((bool)car);
        Assert.Equal(1, game.enemies.length);
    }

    [Fact]
    public void Job11_ABulletStunsTheEnemyItTouchesAndIsGone()
    {
        Transform enemy = EnemyAt(0, 5);
        // With a gun, the punch key fires a bullet instead, which takes one of the enemy's lives
        // and is gone within 0.2 s.
        hero.hasGun = true;
        Run("key k", "wait 0.2");
        Assert.Equal(2f, ((EnemyControl)enemy.GetComponent(typeof(EnemyControl))).lives);
        Assert.Empty(Spawned("Bullet"));
    }

    [Fact]
    public void Job12_ItemsAppearAfter20sThenEvery10AndSpinAndAreTaken()
    {
        // Pushing the first enemy spawn far out keeps enemies from interfering with pickups.
        game.initialEnemySpawnTime = 1000;
        Transform bonus = game.pickupPrefabs[2];
        game.pickupPrefabs = new[] { game.pickupPrefabs[1] };
        Play();
        Run("wait 19.9");
        Assert.Empty(Spawned("lifePickup"));
        Run("wait 0.2");
        Transform life = Spawned("lifePickup").Single();
        Assert.True(FromHero(life) >= 10);
        Quaternion turned = life.rotation;
        Run("wait 1");
        Assert.NotEqual(turned, life.rotation);
        // Standing one unit below the item is close enough to take it: a life is added (3 to 4)
        // and 10 points scored.
        hero.transform.position = life.position - Vector3.up;
        Run("wait 0");
        Assert.False((bool)life);
        Assert.Equal(4, game.lives);
        Assert.True(Drew("customScoreLabel", "SCORE: 10"));

        game.pickupPrefabs = new[] { bonus };
        // The clock is at 21.1 s here, so 9 s more passes 30 s, when the next item is due 10 s
        // after the first.
        Run("wait 9");
        hero.transform.position = Spawned("bonusPickup").Single().position;
        Run("wait 0");
        Assert.Equal(4, game.lives);
        Assert.True(Drew("customScoreLabel", "SCORE: 20"));
    }

    [Fact]
    public void Job13_TheGunShootsBulletsFor15s()
    {
        game.initialEnemySpawnTime = 1000;
        game.pickupPrefabs = new[] { game.pickupPrefabs[0] };
        Play();
        // The gun item appears at 20 s, and standing on it gives the gun on the next frame.
        Run("wait 20.1");
        hero.transform.position = Spawned("gunPickup").Single().position;
        Run("wait 0");
        Said();
        Run("key k");
        Assert.Equal("sound shotSound\n", Said());
        Assert.False(hero.GetComponent<Animator>().GetBool("Punch"));
        Transform bullet = Spawned("Bullet").Single();
        Run("wait 1");
        // One second after firing, the bullet is 19 to 21 units from the hero, and by 1.6 s it is
        // gone.
        Assert.InRange(FromHero(bullet), 19, 21);
        Run("wait 0.6");
        Assert.False((bool)bullet);
        // 15.1 s have passed since pickup; the gun is gone, its model child is inactive, and the
        // key punches again.
        Run("wait 13.5");
        Assert.False(hero.hasGun);
        Assert.False(hero.transform.Find("______04").active);
        Said();
        Run("key k");
        Assert.Equal("sound punchSound\n", Said());
    }

    [Fact]
    public void Job14_GameOverStoresABeatenHighScoreOnlyAndShowsItWithTheBlinkingScore()
    {
        PlayerPrefs.SetInt("HighScore", 5);
        EnemyAt(0, 1.4f);
        // The punch kills the enemy next to the hero, so the score passes the stored 5 before the
        // fall ends the game.
        Run("key k", "wait 0.5");
        Fall();
        Run("wait 0");
        Assert.Equal("player_melees_death", hero.animation.clip);
        Said();
        Run("wait 3.1");
        Assert.Equal("gameover", game.gameState);
        Assert.Contains("ads: interstitial shown", Said());
        Assert.Equal(0, game.enemies.length);
        Assert.Empty(Spawned("Enemy0"));
        Assert.False(hero.moveJoystick.active || hero.punchPad.active || hero.kickPad.active);
        int best = PlayerPrefs.GetInt("HighScore");
        Assert.True(best > 5);
        // The score blinks beside the high score, both labels showing the same number.
        int[] shown = Enumerable.Range(0, 60).Select(_ => { Run("wait 0"); return GUI.drawn.Count(d => d.text == best.ToString()); }).ToArray();
        Assert.Contains(1, shown);
        Assert.Contains(2, shown);

        // A second game ending with a lower score leaves the stored high score unchanged and still
        // shows it.
        Run("click 700 620", "wait 3.1");
        Fall();
        Run("wait 3.1");
        Assert.True(Drew("customScoreLabel", best.ToString()));
        Assert.Equal(best, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void Job15_HomeGoesBackToTheTitleFromTheGameOverWithTheStoredHighScore()
    {
        PlayerPrefs.SetInt("HighScore", 70);
        Play();
        Fall();
        Run("wait 3.1");
        Assert.True(Drew("customScoreLabel", "70"));
        Said();
        // 100,620 is the home button; the interstitial line comes before the click sound.
        Run("click 100 620");
        Assert.Equal("title", game.gameState);
        Assert.Equal("ads: interstitial shown\nsound clickSound\n", Said());
    }

    [Fact]
    public void Job16_PauseStopsTimeAndSoundAndResumes()
    {
        Play();
        // 960,50 toggles pause; while paused, a one-second wait leaves Time.time where it was.
        Run("click 960 50");
        Assert.Equal("paused", game.gameState);
        Assert.True(AudioListener.pause && game.instructions.active && Drew("instructionsStyle"));
        float time = Time.time;
        Run("wait 1");
        Assert.Equal(time, Time.time);
        Run("click 960 50");
        Assert.Equal("play", game.gameState);
        Assert.False(AudioListener.pause || game.instructions.active);
        Run("wait 1");
        Assert.True(Time.time > time + 0.9f);
    }

    [Fact]
    public void Job17_HudShowsTheScoreAndOneIconPerLife()
    {
        Run("wait 0");
        Assert.Equal(0, Icons);
        Play();
        // Calling the hit directly costs one life, which the HUD shows as two icons.
        game.EnemyHitPlayer();
        Run("wait 0");
        Assert.True(Drew("customScoreLabel", "SCORE: 0"));
        Assert.Equal(2, Icons);
    }

    [Fact]
    public void Job18_CamerasFollowTheHeroAndTheNearPlaneLiesOnTheFloor()
    {
        Run("wait 0");
        hero.transform.position = new Vector3(6, 0, 4);
        Run("wait 3");
        Transform main = GameObject.Find("Main Camera").transform, follow = GameObject.Find("Follow Camera").transform;
        // After 3 s both cameras have settled on the hero at 6,0,4: the main one 10 up and 10
        // back, the follow one 2.5 up and 2.75 back, aimed at him.
        Assert.Equal(new[] { 6f, 10f, -6f }, new[] { main.position.x, main.position.y, main.position.z }, (a, b) => Math.Abs(a - b) < 0.01f);
        Assert.Equal(new[] { 6f, 2.5f, 1.25f }, new[] { follow.position.x, follow.position.y, follow.position.z }, (a, b) => Math.Abs(a - b) < 0.01f);
        Vector3 toHero = hero.transform.position - follow.position;
        toHero.Normalize();
        Assert.Equal(1f, Vector3.Dot(follow.forward, toHero), 3);

        foreach (float height in new[] { 0f, 1f })
        {
            Vector3 seen = main.camera.worldToCameraMatrix.MultiplyPoint(new Vector3(3, height, 2));
            Vector4 clip = main.camera.projectionMatrix * new Vector4(seen.x, seen.y, seen.z, 1);
            // A floor point maps to normalized depth -1, the near plane, while the same point 1
            // unit up does not.
            Assert.Equal(height == 0, Math.Abs(clip.z / clip.w + 1) < 0.001f);
        }

        SmoothFollow smoothFollow = (SmoothFollow)follow.GetComponent(typeof(SmoothFollow));
        smoothFollow.lookAtAngle = 30;
        Run("wait 3");
        Assert.Equal(30f, follow.eulerAngles.y, 0);
        // Without a target the follow camera holds its position.
        smoothFollow.target = null;
        Vector3 stays = follow.position;
        Run("wait 1");
        Assert.Equal(stays, follow.position);
    }

    [Fact]
    public void Job19_FollowerSpinnerAndEffectsOnTheirOwn()
    {
        Transform shadow = GameObject.Find("Shadow").transform, spinner = GameObject.Find("Spinner").transform;
        ((FollowTransform)shadow.GetComponent(typeof(FollowTransform))).faceForward = true;
        spinner.rotation = Quaternion.Euler(30, 0, 0);
        hero.transform.position = new Vector3(2, 0, 3);
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run("wait 1");
        Assert.Equal(hero.transform.position, shadow.position);
        Assert.Equal(1f, shadow.forward.x, 3);
        // Within a second the spinner loses its 30 degree tilt and ends at 90 degrees yaw, and the
        // shadow sits on the hero facing +x.
        Assert.Equal(0f, spinner.eulerAngles.x, 2);
        Assert.Equal(90f, spinner.eulerAngles.y, 1);

        // A kick effect still exists 2.9 s after the kick and is gone by 3.1 s.
        Run("key l", "wait 2.9");
        Assert.Single(Spawned("KickEffect"));
        Run("wait 0.2");
        Assert.Empty(Spawned("KickEffect"));
    }
}
