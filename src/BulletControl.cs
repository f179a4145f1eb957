/*
 * Moves a bullet along its local forward axis at 20 units per second and destroys it once it is
 * more than 30 units from the object named Player.
 */
using System;
using UnityEngine;

public class BulletControl : MonoBehaviour
{
    // Fields
    private Transform player;
    private float invisPeriod;

    // Methods
    public virtual void Start() {
        this.player = GameObject.Find("Player").transform;
    }

    public virtual void Update() {
        if (this.invisPeriod > 0) {
            this.invisPeriod -= Time.deltaTime;
            if (this.invisPeriod <= 0) {
                this.transform.Find("bulletTrace").active = true;
            }
        }
        // Scaling by Time.deltaTime keeps speed frame-rate independent: at 60 fps each frame moves
        // 20/60 ≈ 0.33 units.
        this.transform.Translate((Vector3.forward * 20) * Time.deltaTime);
        if (Vector3.Distance(this.transform.position, this.player.position) > 30) {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
