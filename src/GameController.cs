/*
 * Runs a round of a small arena game through a string gameState. The state moves from "title" to
 * "demo", then "play" or "paused", then "gameover". Update counts down timers that spawn enemies
 * and pickups and end the round. OnGUI draws each state's screen and turns button presses into
 * state changes. Other scripts report hits and pickups through the public methods, which change
 * score and lives, and the objects it creates are kept in lists so ResetWorld can destroy them.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GameController : MonoBehaviour
{
 private Transform player;
 private PlayerControl playerControl;
 public Transform[] enemyPrefabs;
 public int lives;
 public Transform spawnPoints;
 public Transform pickupPoints;
 public Transform carSpawnPoints;
 /// <summary>
 /// Filled in Start from the children of spawnPoints, carSpawnPoints and pickupPoints; the
 /// Find*SpawnPoint methods choose from these lists at random.
 /// </summary>
 public Array spawnLocations = new Array();
 public Array carSpawnLocations = new Array();
 public Array pickupLocations = new Array();
 public Array enemies = new Array();
 public Array spawnedItems = new Array();
 public float initialEnemySpawnTime;
 /// <summary>
 /// Counts down to the next enemy wave and is refilled from initialEnemySpawnTime after each wave
 /// and in ResetGame.
 /// </summary>
 private float enemySpawnTime;
 public Transform bulletExplosionEffect;
 public Transform[] pickupPrefabs;
 /// <summary>
 /// Seconds of gun use left; once it falls to zero or below, the gun is taken away and hidden.
 /// </summary>
 private float gunTimer;
 public AudioClip gunPickupSound;
 public float gunSpawnTimer;
 public AudioClip itemSpawnSound;
 /// <summary>
 /// Compared as plain strings everywhere, so a misspelled state matches no branch at all.
 /// </summary>
 public string gameState;
 public float endGameTimer;
 public GUIStyle instructionsStyle;
 public GUIStyle pauseButtonStyle;
 /// <summary>
 /// Starts at 3, so the instructions overlay shows; the demo phase only becomes play once this
 /// reaches zero.
 /// </summary>
 private float instructionsFadeTime = 3f;
 public GUIStyle titleStyle;
 public GUIStyle playButtonStyle;
 public GUIStyle moreGamesButtonStyle;
 public GUIStyle musicToggleButtonStyle;
 public GUIStyle gameOverStyle;
 public GUIStyle playAgainButtonStyle;
 public GUIStyle freeGamesButtonStyle;
 public GUIStyle customPlayAgainButton;
 public GUIStyle customFreeGamesButton;
 public GUIStyle customHomeButton;
 public GUIStyle playerLifeStyle;
 public GUIStyle customGCButton;
 /// <summary>
 /// Toggled every half second by the loop at the end of Start; only the game-over score label reads
 /// it.
 /// </summary>
 private bool displayLabel;
 private int highScore;
 private int score;
 public GUIStyle customScoreLabel;
 public Vector3 playerOriginalPosition;
 public Transform instructions;
 public AudioClip loseLifeSound;
 public AudioClip clickSound;
 public AudioClip deathSound;
 public AudioClip lifeSound;
 public AudioClip gameStartSound;
 public Transform playerGun;

 public virtual void Awake()
 { 
 Application.targetFrameRate = 60;
 }

 public virtual System.Collections.IEnumerator Start()
 {
  player = GameObject.Find("Player").transform;
  playerControl = ((PlayerControl)player.GetComponent(typeof(PlayerControl)));
  // Finds the gun model under the player by its child name; PickedUpItem and Update show and hide
  // it.
  playerGun = FindTransform(player, "______04");
  foreach (Transform spawnLocation in spawnPoints)
  {
   spawnLocations.Add(spawnLocation);
  }
  foreach (Transform pickupLocation in pickupPoints)
  {
   pickupLocations.Add(pickupLocation);
  }
  foreach (Transform carSpawnLocation in carSpawnPoints)
  {
   carSpawnLocations.Add(carSpawnLocation);
  }
  // Scales the font against a 1024-pixel-wide layout, so a size 20 font becomes 40 on a 2048-wide
  // screen.
  customScoreLabel.fontSize = (int)(customScoreLabel.fontSize * (Screen.width / 1024f));
  playerOriginalPosition = player.position;
  // Rect is a struct, so each edit is copied out, changed and written back to stretch the
  // instructions texture over the screen.
  Rect inset = instructions.guiTexture.pixelInset;
  inset.width = Screen.width;
  instructions.guiTexture.pixelInset = inset;
  inset = instructions.guiTexture.pixelInset;
  inset.height = Screen.height;
  instructions.guiTexture.pixelInset = inset;
  // A stored mute value of 1 keeps the background music on this object paused.
  if (PlayerPrefs.HasKey("mute") && PlayerPrefs.GetInt("mute") == 1)
  {
   ((AudioSource)GetComponent(typeof(AudioSource))).Pause();
  }
  highScore = PlayerPrefs.GetInt("HighScore");
  gameState = "title";
  AppLovin.InitializeSdk();
  yield return new WaitForSeconds(3);
  AppLovin.ShowInterstitial();
  // This loop never ends, so the coroutine keeps blinking displayLabel with a one-second period
  // for the life of the object.
  while (true)
  {
   displayLabel = true;
   yield return new WaitForSeconds(0.5f);
   displayLabel = false;
   yield return new WaitForSeconds(0.5f);
  }
  }

 public virtual void ResetWorld()
 {
  // slice(0) gives a separate array to loop over, so removing entries from enemies inside the loop
  // does not disturb the iteration.
  foreach (Transform enemy in enemies.slice(0))
  {
   enemies.Remove(enemy);
   Destroy(enemy.gameObject);
  }
  foreach (Transform item in spawnedItems.slice(0))
  {
   spawnedItems.Remove(item);
   Destroy(item.gameObject);
  }
  playerControl.ResetGame();
 }

 public virtual void ResetGame()
 {
  ResetWorld();
  instructions.active = true;
  // "demo" shows the instructions for instructionsFadeTime seconds, and then Update switches to
  // "play".
  gameState = "demo";
  score = 0;
  lives = 3;
  gunTimer = 0;
  // The first pickup appears 20 seconds in, and later ones follow every 10 seconds.
  gunSpawnTimer = 20;
  instructionsFadeTime = 3;
  enemySpawnTime = initialEnemySpawnTime;
  AudioSource.PlayClipAtPoint(gameStartSound, transform.position);
  player.position = transform.position;
  player.rotation = transform.rotation;
 }

 public virtual void Update()
 {
  // Time.deltaTime is zero while timeScale is 0, so every countdown in Update freezes during a
  // pause.
  if ((instructionsFadeTime > 0) && (gameState == "demo"))
  {
   instructionsFadeTime -= Time.deltaTime;
   if (instructionsFadeTime <= 0)
   {
    instructions.active = false;
    gameState = "play";
   }
  }
  // While the death delay runs, the else branch is skipped, so nothing spawns and the gun does not
  // expire in the final three seconds.
  if (endGameTimer > 0)
  {
   endGameTimer -= Time.deltaTime;
   if (endGameTimer <= 0)
   {
    ActualEndGame();
   }
   
  }
  else
  {
   if (gameState != "play")
   {
    return;
   }
   if (gunSpawnTimer > 0)
   {
    gunSpawnTimer -= Time.deltaTime;
    if (gunSpawnTimer <= 0)
    {
     // Spawns one random pickup prefab one unit above a pickup point that is at least 10 units
     // from the player.
     Transform item = Instantiate(pickupPrefabs[UnityEngine.Random.Range(0, pickupPrefabs.Length)], FindItemSpawnPoint().position + Vector3.up, transform.rotation);
     spawnedItems.Add(item);
     AudioSource.PlayClipAtPoint(itemSpawnSound, transform.position);
     gunSpawnTimer = 10;
    }
   }
   if (gunTimer > 0)
   {
    gunTimer -= Time.deltaTime;
    if (gunTimer <= 0)
    {
     playerControl.hasGun = false;
     playerGun.active = false;
    }
   }
   if (enemySpawnTime > 0)
   {
    enemySpawnTime -= Time.deltaTime;
    if (enemySpawnTime <= 0)
    {
     // Each wave is two enemies; with initialEnemySpawnTime 5, ten enemies appear over 25 seconds
     // of play.
     SpawnEnemy();
     SpawnEnemy();
     enemySpawnTime = initialEnemySpawnTime;
    }
   }
   // Once EndGame sets endGameTimer, this branch stops running, so a fall ends the round only
   // once.
   if (player.position.y < -10)
   {
    EndGame();
   }
  }
  }

 public virtual void EnemyHitSomething(Transform enemy, Transform thingHit)
 {
  // && binds tighter than ||, so this passes for a player hit during a kick or punch, or for any
  // bullet hit.
  if ((thingHit.tag == "Player") && ((playerControl.kickTime > 0) || (playerControl.punchTime > 0)) || (thingHit.tag == "bullet"))
  {
   EnemyControl enemyControl = (EnemyControl)enemy.GetComponent(typeof(EnemyControl));
   // Lives are read before Stunned, so points are given only when the stun actually took a life.
   float enemyLives = enemyControl.lives;
   enemyControl.Stunned();
   if (thingHit.tag == "Player")
   {
    // A negative forward force pushes the enemy backward along its own facing; a melee hit pushes
    // twice as hard as a bullet.
    enemy.rigidbody.AddRelativeForce(Vector3.forward * -10000);
   }
   if (thingHit.tag == "bullet")
   {
    enemy.rigidbody.AddRelativeForce(Vector3.forward * -5000);
    UnityEngine.Object.Destroy(thingHit.gameObject);
   }
   if (enemyControl.lives < enemyLives)
   {
    score += 10;
   }
  }
 }

 public virtual Transform FindItemSpawnPoint()
 {
  // If the random point lies within 10 units of the player, the method calls itself again until a
  // farther point comes up; the integer Random.Range excludes its upper bound, so the index stays
  // valid.
  Transform itemSpawnPoint = (Transform)pickupLocations[(UnityEngine.Random.Range(0, pickupLocations.length))];
  if (Vector3.Distance(itemSpawnPoint.position, player.position) < 10)
  {
   itemSpawnPoint = FindItemSpawnPoint();
  }
  return itemSpawnPoint;
 }

 public virtual Transform FindSpawnPoint()
 {
  Transform spawnPoint = (Transform)spawnLocations[(UnityEngine.Random.Range(0, spawnLocations.length))];
  if (Vector3.Distance(spawnPoint.position, player.position) < 10)
  {
   spawnPoint = FindSpawnPoint();
  }
  return spawnPoint;
 }

 public virtual Transform FindCarSpawnPoint()
 {
  Transform spawnPoint = (Transform)carSpawnLocations[(UnityEngine.Random.Range(0, carSpawnLocations.length))];
  if (Vector3.Distance(spawnPoint.position, player.position) < 10)
  {
   spawnPoint = FindCarSpawnPoint();
  }
  return spawnPoint;
 }

 public virtual void SpawnEnemy()
 {
  Transform spawnPoint = FindSpawnPoint();
  Transform enemyPrefab = enemyPrefabs[(UnityEngine.Random.Range(0, enemyPrefabs.Length))];
  // Prefabs tagged "enemy" replace the point chosen above with one from the car spawn list.
  if (enemyPrefab.tag == "enemy")
  {
   spawnPoint = FindCarSpawnPoint();
  }
  Transform enemy = Instantiate(enemyPrefab, spawnPoint.position, transform.rotation);
  enemies.Add(enemy);
 }

 public virtual void RemoveEnemy(Transform enemy)
 {
  enemies.Remove(enemy);
  Destroy(enemy.gameObject);
 }

 public virtual void PickedUpItem(Transform item)
 {
  // Every recognised tag gives 10 points and removes the item; an item with any other tag is left
  // as it is.
  if (item.tag == "gun")
  {
   // A second gun resets the countdown to 15 rather than adding to it.
   gunTimer = 15;
   playerControl.hasGun = true;
   playerGun.active = true;
   AudioSource.PlayClipAtPoint(gunPickupSound, transform.position);
   spawnedItems.Remove(item);
   UnityEngine.Object.Destroy(item.gameObject);
   score += 10;
  }
  else if (item.tag == "life")
  {
   score += 10;
   lives++;
   AudioSource.PlayClipAtPoint(lifeSound, transform.position);
   spawnedItems.Remove(item);
   UnityEngine.Object.Destroy(item.gameObject);
  }
  else if (item.tag == "bonus")
  {
   score += 10;
   AudioSource.PlayClipAtPoint(lifeSound, transform.position);
   spawnedItems.Remove(item);
   UnityEngine.Object.Destroy(item.gameObject);
  }
 }

 public virtual void EnemyHitPlayer()
 {
  // Lives drop on every hit, but the round ends only when they reach zero during play with no end
  // already pending.
  lives--;
  if ((lives <= 0) && ((endGameTimer <= 0) && (gameState == "play")))
  {
   AudioSource.PlayClipAtPoint(loseLifeSound, transform.position);
   EndGame();
  }
 }

 public virtual void EndGame()
 {
  // The three-second delay lets the death play out before Update calls ActualEndGame.
  endGameTimer = 3;
  playerControl.Death();
  AudioSource.PlayClipAtPoint(deathSound, transform.position);
 }

 public virtual void ActualEndGame()
 {
  gameState = "gameover";
  ResetWorld();
  // Saves when no high score is stored or the stored one is lower; with 50 stored, a score of 60
  // is saved, and a tie keeps the old value.
  if (PlayerPrefs.HasKey("HighScore") && (PlayerPrefs.GetInt("HighScore") < score) || !PlayerPrefs.HasKey("HighScore"))
  {
   PlayerPrefs.SetInt("HighScore", score);
   highScore = score;
  }
  PlayerPrefs.Save();
  AppLovin.ShowInterstitial();
 }

 /// <summary>
 /// Returns parent if its own name matches, otherwise the first match in GetComponentsInChildren
 /// order, or null if nothing matches.
 /// </summary>
 public static Transform FindTransform(Transform parent, string name)
 {
  Transform childTransform = null;
  if (parent.name == name)
  {
   childTransform = parent;
  }
  else
  {
   foreach (Transform child in parent.GetComponentsInChildren(typeof(Transform)))
   {
    if (child.name == name)
    {
     childTransform = child;
     break;
    }
   }
  }
  return childTransform;
 }

 public virtual void OnGUI()
 {
  if ((gameState == "paused") || (gameState == "play"))
  {
   // Layout uses a 2048x1536 reference scaled to the real screen; on a screen 1024 wide, the pause
   // button starts about 105 pixels from the right edge.
   if (GUI.Button(new Rect(Screen.width - 210.1f * Screen.width / 2048f, 9.4f * Screen.height / 1536f, 191 * Screen.width / 2048, 188 * Screen.height / 1536), string.Empty, pauseButtonStyle))
   {
    if (gameState == "paused")
    {
     gameState = "play";
     Time.timeScale = 1;
     instructions.active = false;
     AudioListener.pause = false;
    }
    else if (gameState == "play")
    {
     gameState = "paused";
     instructions.active = true;
     // timeScale 0 freezes the Update countdowns, and AudioListener.pause silences all sound until
     // the game resumes.
     Time.timeScale = 0;
     AudioListener.pause = true;
    }
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
   }
   GUI.Box(new Rect(Screen.width * 0.016f, Screen.height * 0.016f, 300 * Screen.width / 1024f, 100 * Screen.width / 1024f), "SCORE: " + score, customScoreLabel);
   // Draws one life icon per remaining life, 165 reference pixels apart, starting at the screen
   // centre.
   for (int i = 0; i < lives; i++)
   {
    Rect position = new Rect(Screen.width / 2f + i * 110 * 1.5f * Screen.width / 2048f, 40 * Screen.height / 1536f, 160 * Screen.width / 2048f, 160 * Screen.height / 1536f);
    GUI.Box(position, string.Empty, playerLifeStyle);
   }
   if ((gameState == "paused") || (instructionsFadeTime > 0))
   {
    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, instructionsStyle);
   }
  }
  if (gameState == "title")
  {
   GUI.Box(new Rect(Screen.width * 1 / 6, 0, Screen.width * 2 / 3, Screen.height * 3 / 4), string.Empty, titleStyle);
   if (GUI.Button(new Rect(1217 * Screen.width / 2048, 1072 * Screen.height / 1536, 300 * Screen.width / 1024, 66 * Screen.height / 768), string.Empty, playButtonStyle))
   {
    ResetGame();
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
   }
   if (GUI.Button(new Rect(1217 * Screen.width / 2048, 1280 * Screen.height / 1536, 300 * Screen.width / 1024, 66 * Screen.height / 768), string.Empty, moreGamesButtonStyle))
   {
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
    AppLovin.ShowInterstitial();
   }
   if (GUI.Button(new Rect(Screen.width - 132f * Screen.width / 2048f, 7.8f * Screen.height / 1536f, 120 * Screen.width / 2048, 156 * Screen.height / 1536), string.Empty, musicToggleButtonStyle))
   {
    // A missing "mute" key counts as unmuted, so the first press stores 1 and pauses the music.
    if (PlayerPrefs.HasKey("mute") && (PlayerPrefs.GetInt("mute") == 1))
    {
     PlayerPrefs.SetInt("mute", 0);
     PlayerPrefs.Save();
     ((AudioSource)GetComponent(typeof(AudioSource))).Play();
    }
    else if ((PlayerPrefs.HasKey("mute") && (PlayerPrefs.GetInt("mute") == 0)) || !PlayerPrefs.HasKey("mute"))
    {
     PlayerPrefs.SetInt("mute", 1);
     PlayerPrefs.Save();
     ((AudioSource)GetComponent(typeof(AudioSource))).Pause();
    }
   }
  }
  if (gameState == "gameover")
  {
   GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, gameOverStyle);
   // The current score blinks while the high score below stays steady.
   if (displayLabel)
   {
    GUI.Label(new Rect(656 * Screen.width / 1024, 500 * Screen.height / 768f, 384 * Screen.width / 1536f, 150 * Screen.height / 2048f), string.Empty + score, customScoreLabel);
   }
   GUI.Label(new Rect(656 * Screen.width / 1024, 368 * Screen.height / 768, 384 * Screen.width / 1536f, 150 * Screen.height / 2048f), string.Empty + highScore, customScoreLabel);
   if (GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.78f, 400 * Screen.width / 1024, 100 * Screen.width / 1024), string.Empty, customPlayAgainButton))
   {
    ResetGame();
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
   }
   if (GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.78f, 400 * Screen.width / 1024, 100 * Screen.width / 1024), string.Empty, customFreeGamesButton))
   {
    AppLovin.ShowInterstitial();
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
   }
   if (GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.75f, 128 * Screen.width / 1024, 128 * Screen.width / 1024), string.Empty, customHomeButton))
   {
    // Only the state changes here, because ActualEndGame already cleared the world.
    gameState = "title";
    AppLovin.ShowInterstitial();
    AudioSource.PlayClipAtPoint(clickSound, transform.position);
   }
  }
  }
}
