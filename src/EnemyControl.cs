/*
 * Drives one enemy as a per-frame state machine: a death countdown, a short stun, an attack
 * cooldown, or chasing the player. Walking to within attackRange starts an attack. When the
 * cooldown ends with the player still in range, the attack lands through GameController or, for
 * type 1, through a missile. Stunned removes a life and either stuns the enemy or starts its
 * death. Collisions and trigger overlaps are passed on to GameController each physics step.
 */
using System;
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    // Fields
    public float attackInterval;
    public float attackRange = 1.5f;
    public AudioClip attackSound;
    private Transform character;
    private Transform player;
    public float walkSpeed = 1.2f;
    public AudioClip deathSound;
    public Transform deathEffect;
    /// <summary>
    /// Attack cooldown, set to attackInterval when an attack starts; the Punch flag clears at 0.3 s
    /// left and the hit resolves at 0.
    /// </summary>
    private float punchTime;
    /// <summary>
    /// Set to 0.1 s by Stunned; while it is positive the enemy neither moves nor counts down its
    /// attack.
    /// </summary>
    private float stunTime;
    public AudioClip hitSound;
    public Transform hitEffect;
    /// <summary>
    /// Set to 4 s on the final hit; while it is positive only this countdown runs, and then
    /// GameController removes the enemy.
    /// </summary>
    private float deathTime;
    /// <summary>
    /// Type 1 fires projectilePrefab from a RocketMan child, 2 and 3 play legacy animations on the
    /// Character child, and 0 plays its attack sound when an attack begins.
    /// </summary>
    public int enemyType;
    public Transform projectilePrefab;
    /// <summary>
    /// Stunned subtracts one per hit and takes the death branch when the result is exactly 0, e.g.
    /// 3 → 2 → 1 → 0 on the third hit.
    /// </summary>
    public float lives;
    private Animator animator;
    private CharacterController controller;
    private GameController gameController;

    // Methods
    public virtual void Start() {
        this.gameController = (GameController) GameObject.Find("GameController").GetComponent(typeof(GameController));
        this.player = GameObject.Find("Player").transform;
        this.controller = (CharacterController) this.GetComponent(typeof(CharacterController));
        // The Character child is optional, and without it animator stays null, so every animator
        // call is null-checked.
        if (this.transform.Find("Character") != null) {
            this.character = this.transform.Find("Character").transform;
            this.animator = (Animator) this.character.GetComponent(typeof(Animator));
        }
    }

    public virtual void Update() {
        // Dying overrides everything else, so a dying enemy no longer moves, attacks or checks for
        // falling.
        if (this.deathTime > 0) {
            this.deathTime -= Time.deltaTime;
            if (this.deathTime <= 0) {
                this.gameController.RemoveEnemy(this.transform);
            }
        }
        else {
            // Stun is checked before the cooldown, so a hit pauses the countdown of a pending
            // attack.
            if (this.stunTime > 0) {
                this.stunTime -= Time.deltaTime;
                if ((this.stunTime <= 0) && (this.animator != null)) {
                    this.animator.SetBool("Hit", false);
                }
            }
            else if (this.punchTime > 0) {
                this.punchTime -= Time.deltaTime;
                if ((this.punchTime <= 0.3f) && (this.animator != null)) {
                    this.animator.SetBool("Punch", false);
                }
                // Damage is decided when the cooldown expires, not when it starts, so a player who
                // steps out of range in time avoids it. punchTime is no longer positive next
                // frame, so this resolves once per attack.
                if ((this.punchTime <= 0) && (Vector3.Distance(this.player.position, this.transform.position) < this.attackRange)) {
                    if ((this.enemyType == 2) && !this.character.animation.IsPlaying("GangstaCharacter_fire")) {
                        this.character.animation.Play("GangstaCharacter_fire");
                    }
                    else if ((this.enemyType == 3) && !this.character.animation.IsPlaying("OneHandShootingStaying")) {
                        this.character.animation.Play("OneHandShootingStaying");
                    }
                    else if (this.enemyType == 1) {
                        this.transform.Find("RocketMan").animation.Play("player_rocket_attack");
                        // The missile spawns one unit above RocketMan and is given the player's
                        // position at this moment as its target.
                        Transform projectile = UnityEngine.Object.Instantiate(this.projectilePrefab, this.transform.Find("RocketMan").position + Vector3.up, this.transform.rotation);
                        ((MissileControl) projectile.GetComponent(typeof(MissileControl))).target = this.player.position;
                    }
                    // Type 1 never damages the player directly and relies on its missile.
                    if (this.enemyType != 1) {
                        this.gameController.EnemyHitPlayer();
                    }
                    // Types 1 to 3 play the attack sound when the attack resolves, while type 0
                    // played it when the attack began.
                    if (this.enemyType > 0) {
                        AudioSource.PlayClipAtPoint(this.attackSound, this.transform.position);
                    }
                }
            }
            else {
                // A type 1 enemy in range stops turning its body, and only its RocketMan child
                // keeps aiming below.
                if ((this.enemyType != 1) || (Vector3.Distance(this.player.position, this.transform.position) > this.attackRange)) {
                    this.transform.LookAt(this.player);
                }
                if (this.enemyType == 1) {
                    this.transform.Find("RocketMan").LookAt(this.player);
                    Quaternion rocketManRotation = this.transform.Find("RocketMan").rotation;
                    // The raw quaternion z component is set to 0 to cut tilt from LookAt when the
                    // player is at a different height.
                    rocketManRotation.z = 0;
                    this.transform.Find("RocketMan").rotation = rocketManRotation;
                }
                Quaternion rotation = this.transform.rotation;
                rotation.z = 0;
                this.transform.rotation = rotation;
                // Entering range sets the cooldown and the Punch flag, so the following frames
                // take the cooldown branch until it runs out.
                if (Vector3.Distance(this.player.position, this.transform.position) < this.attackRange) {
                    if (this.animator != null) {
                        this.animator.SetBool("Ready", true);
                    }
                    this.punchTime = this.attackInterval;
                    if (this.animator != null) {
                        this.animator.SetBool("Punch", true);
                    }
                    if (this.enemyType == 0) {
                        AudioSource.PlayClipAtPoint(this.attackSound, this.transform.position);
                    }
                    if ((this.enemyType == 2) && (!this.character.animation.IsPlaying("GangstaCharacter_idle") && !this.character.animation.IsPlaying("GangstaCharacter_fire"))) {
                        this.character.animation.Play("GangstaCharacter_idle");
                    }
                    if ((this.enemyType == 3) && (!this.character.animation.IsPlaying("StandingFree") && !this.character.animation.IsPlaying("OneHandShootingStaying"))) {
                        this.character.animation.Play("StandingFree");
                    }
                }
                else {
                    // Out of range, the enemy walks along local forward, which LookAt pointed at
                    // the player, at walkSpeed units per second.
                    this.transform.Translate((Vector3.forward * Time.deltaTime) * this.walkSpeed);
                    if (this.animator != null) {
                        this.animator.SetBool("Ready", false);
                    }
                    if (this.animator != null) {
                        this.animator.SetBool("Punch", false);
                    }
                    if ((this.enemyType == 2) && !this.character.animation.IsPlaying("GangstaCharacter_Run")) {
                        this.character.animation.Play("GangstaCharacter_Run");
                    }
                    if ((this.enemyType == 3) && !this.character.animation.IsPlaying("Run")) {
                        this.character.animation.Play("Run");
                    }
                    if ((this.enemyType == 1) && !this.transform.Find("RocketMan").animation.IsPlaying("player_rocket_stand01")) {
                        this.transform.Find("RocketMan").animation.Play("player_rocket_stand01");
                    }
                }
            }
            // An enemy that falls below y = -10 is removed without the death sequence.
            if (this.transform.position.y < -10) {
                this.gameController.RemoveEnemy(this.transform);
            }
        }
    }

    /// <summary>
    /// This is called on every physics step of contact, so one touch produces repeated calls to
    /// EnemyHitSomething.
    /// </summary>
    public virtual void OnCollisionStay(Collision collision) {
        this.gameController.EnemyHitSomething(this.transform, collision.transform);
    }

    public virtual void OnTriggerStay(Collider collision) {
        this.gameController.EnemyHitSomething(this.transform, collision.transform);
    }

    public virtual void Stunned() {
        // Hits during the 0.1 s stun or while dying are ignored, so several quick hits cost only
        // one life.
        if ((this.stunTime > 0) || (this.deathTime > 0)) {
            return;
        }
        UnityEngine.Object.Instantiate(this.hitEffect, this.transform.position + Vector3.up, this.transform.rotation);
        this.lives -= 1;
        if (this.lives != 0) {
            AudioSource.PlayClipAtPoint(this.hitSound, this.transform.position);
            this.stunTime = 0.1f;
            if (this.animator != null) {
                this.animator.SetBool("Hit", true);
            }
            if (this.enemyType == 2) {
                this.character.animation.Play("GangstaCharacter_hit");
            }
            if (this.enemyType == 3) {
                this.character.animation.Play("HitFromFront");
            }
            if (this.enemyType == 1) {
                this.transform.Find("RocketMan").animation.Play("player_rocket_combat");
            }
        }
        else {
            // Four seconds lets the death animation and effects play before Update removes the
            // enemy.
            this.deathTime = 4;
            if (this.animator != null) {
                this.animator.SetBool("Death", true);
            }
            if (this.enemyType == 2) {
                this.character.animation.Play("GangstaCharacter_die");
            }
            if (this.enemyType == 3) {
                this.character.animation.Play("DyingB");
            }
            if (this.enemyType == 1) {
                this.transform.Find("RocketMan").active = false;
                // Releasing all constraints and adding a large random force and torque, positive
                // in x and y and negative in z, throws the type 1 body.
                this.rigidbody.constraints = RigidbodyConstraints.None;
                this.rigidbody.AddForce(UnityEngine.Random.Range(250000, 500000), UnityEngine.Random.Range(250000, 500000), UnityEngine.Random.Range(-250000, -500000));
                this.rigidbody.AddTorque(UnityEngine.Random.Range(250000, 500000), UnityEngine.Random.Range(250000, 500000), UnityEngine.Random.Range(-250000, -500000));
                this.transform.Find("Fire").active = true;
            }
            AudioSource.PlayClipAtPoint(this.deathSound, this.transform.position);
            // deathEffect is optional, while hitEffect is instantiated on every accepted hit with
            // no check.
            if (this.deathEffect != null) {
                UnityEngine.Object.Instantiate(this.deathEffect, this.transform.position + (Vector3.up * 1.1f), this.transform.rotation);
            }
        }
    }
}
