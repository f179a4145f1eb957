// The host's part: lays out in code the scene that the game's scripts look up or are handed, as
// the Unity editor's scene would. Blank placeholders stand for the art and sounds.
using UnityEngine;

public static class Scene
{
    // Empties the stand-in engine and builds the whole scene on it; prefabs are kept inactive.
    public static GameController Build()
    {
        // Reset comes first, so a second Build does not add a second scene beside the first, and
        // time starts again at 0.
        Engine.Reset();
        // Each of these two effects is made once and handed to all four enemy types below, so
        // every enemy shares the same pair.
        Transform hitEffect = Effect("HitEffect"), deathEffect = Effect("DeathEffect");

        GameObject player = Make("Player", Vector3.zero);
        player.tag = "Player";
        PlayerControl hero = Add<PlayerControl>(player);
        // The engine treats each collider as a sphere. With radius 1, the player overlaps anything
        // whose centre comes within 1 plus that thing's own radius.
        Add<CharacterController>(player).radius = 1;
        Add<Animation>(player);
        Add<Animator>(player);
        // This child sits one unit above the player, and Program reads its active flag to print
        // the gun as shown or hidden.
        Make("______04", Vector3.up, player.transform);
        hero.punchEffect = Effect("PunchEffect");
        hero.kickEffect = Effect("KickEffect");
        hero.moveJoystick = Pad("MovePad", 40, 40);
        hero.punchPad = Pad("PunchPad", 784, 40);
        hero.kickPad = Pad("KickPad", 784, 280);
        // The bullet is built inactive, like every prefab here, so the engine gives it no messages
        // and no overlaps. Instantiate makes its copies active.
        GameObject bullet = Make("Bullet", Vector3.zero, null, false);
        bullet.tag = "bullet";
        Add<BulletControl>(bullet);
        // As a trigger, an overlap sends OnTriggerEnter and OnTriggerStay to both sides instead of
        // OnCollisionStay.
        Add<Collider>(bullet).isTrigger = true;
        Make("bulletTrace", Vector3.zero, bullet.transform);
        hero.bulletPrefab = bullet.transform;

        GameObject controller = Make("GameController", Vector3.zero);
        GameController game = Add<GameController>(controller);
        Add<AudioSource>(controller).Play();
        game.lives = 3;
        game.initialEnemySpawnTime = 5;
        game.spawnPoints = Points("SpawnPoints", 15);
        game.carSpawnPoints = Points("CarSpawnPoints", 20);
        game.pickupPoints = Points("PickupPoints", 12);
        game.bulletExplosionEffect = Effect("BulletExplosion");
        GameObject instructions = Make("Instructions", Vector3.zero, null, false);
        Add<GUITexture>(instructions);
        game.instructions = instructions.transform;
        // Each pickup's tag is the word it is made from, and its name adds "Pickup": gunPickup,
        // lifePickup and bonusPickup, in that order in the array.
        game.pickupPrefabs = new[] { Pickup("gun"), Pickup("life"), Pickup("bonus") };
        game.enemyPrefabs = new Transform[4];
        for (int type = 0; type < 4; type++)
        {
            GameObject enemy = Make("Enemy" + type, Vector3.zero, null, false);
            EnemyControl enemyControl = Add<EnemyControl>(enemy);
            enemyControl.enemyType = type;
            enemyControl.attackInterval = 2;
            enemyControl.lives = 3;
            enemyControl.hitEffect = hitEffect;
            enemyControl.deathEffect = deathEffect;
            Add<CharacterController>(enemy).radius = 1;
            Add<Rigidbody>(enemy).constraints = RigidbodyConstraints.FreezeRotation;
            if (type == 1)
            {
                // The rocket man rides a car: it spawns at the car spawn points and fires from afar.
                enemy.tag = "enemy";
                enemyControl.attackRange = 8;
                Add<Animation>(Make("RocketMan", Vector3.up, enemy.transform));
                // This child starts inactive and stays so in every copy, since Instantiate turns
                // on only the root of the copy.
                Make("Fire", Vector3.zero, enemy.transform, false);
                GameObject missile = Make("Missile", Vector3.zero, null, false);
                Add<MissileControl>(missile).explosionPrefab = Effect("Explosion");
                enemyControl.projectilePrefab = missile.transform;
            }
            else
            {
                GameObject character = Make("Character", Vector3.zero, enemy.transform);
                Add<Animation>(character);
                Add<Animator>(character);
            }
            game.enemyPrefabs[type] = enemy.transform;
        }

        // Tilted 45 degrees about x, the camera at (0, 10, -10) faces (0, -0.71, 0.71), which
        // leads straight to the origin where the player starts.
        GameObject mainCamera = Make("Main Camera", new Vector3(0, 10, -10));
        mainCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
        Add<Camera>(mainCamera);
        Add<CameraControl>(mainCamera).target = player.transform;
        Add<ObliqueNear>(mainCamera).plane = Make("Floor", Vector3.zero).transform;
        GameObject followCamera = Make("Follow Camera", new Vector3(0, 3, -3));
        Add<Camera>(followCamera);
        SmoothFollow smoothFollow = Add<SmoothFollow>(followCamera);
        smoothFollow.target = player.transform;
        smoothFollow.rotationDamping = 3;
        Add<FollowTransform>(Make("Shadow", Vector3.zero)).targetTransform = player.transform;
        Add<ObjectSpin>(Make("Spinner", Vector3.zero)).DegreesY = 90;
        return game;
    }

    /// <summary>
    /// The parent is set before the position, so the position given is a world point that the
    /// Transform turns into a local one under the parent. For example, Vector3.up under the player
    /// at the origin ends up one unit above the player.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent);
        o.transform.position = position;
        o.active = active;
        return o;
    }

    // Fills each GUIStyle and AudioClip field with an empty one named after the field.
    static T Add<T>(GameObject o) where T : Component, new()
    {
        T component = o.AddComponent<T>();
        // Every public field of the component type is checked. The style names set here are what
        // Program prints beside each drawn box, label and button.
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GUIStyle)) field.SetValue(component, new GUIStyle { name = field.Name });
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
        }
        return component;
    }

    static Transform Effect(string name)
    {
        GameObject effect = Make(name, Vector3.zero, null, false);
        Add<ParticleControl>(effect);
        return effect.transform;
    }

    static Joystick Pad(string name, float x, float y)
    {
        GameObject pad = Make(name, Vector3.zero);
        // The pad covers 200 by 200 points from (x, y). MovePad spans 40 to 240 on both axes with
        // its centre at (140, 140), so a touch at (190, 140) gives the joystick the position (0.5,
        // 0).
        Add<GUITexture>(pad).pixelInset = new Rect(x, y, 200, 200);
        return Add<Joystick>(pad);
    }

    // Four points at the corners of a square: wherever the hero stands, some point is 10 or more away.
    static Transform Points(string name, float d)
    {
        // With d 15 the corners stand at (±15, 0, ±15), about 21.2 from the origin; with d 12 they
        // stand about 17 away.
        Transform group = Make(name, Vector3.zero).transform;
        foreach (Vector3 at in new[] { new Vector3(d, 0, d), new Vector3(d, 0, -d), new Vector3(-d, 0, d), new Vector3(-d, 0, -d) })
            Make("Point", at, group);
        return group;
    }

    static Transform Pickup(string tag)
    {
        GameObject item = Make(tag + "Pickup", Vector3.zero, null, false);
        item.tag = tag;
        Add<RotatePickup>(item);
        // As a trigger, the pickup gets OnTriggerEnter once, on the first frame that a collider
        // overlaps it, and OnTriggerStay on every frame after that while the overlap lasts.
        Add<Collider>(item).isTrigger = true;
        return item.transform;
    }
}
