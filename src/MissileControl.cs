/*
 * Flies a missile straight toward its target point each frame. On arrival it spawns an explosion
 * and plays a sound. If the player is within 3 units, it costs the player a life.
 */
using System;
using UnityEngine;

[Serializable]
public class MissileControl : MonoBehaviour
{
 public Vector3 target;
 public float speed = 6f;
 public Transform explosionPrefab;
 public AudioClip explosionSound;
 private Transform player;

 public virtual void Start()
 {
  player = GameObject.Find("Player").transform;
 }

 public virtual void Update()
 {
  transform.LookAt(target);
  transform.Translate(Vector3.forward * speed * Time.deltaTime);
  if (Vector3.Distance(target, transform.position) < 0.5f)
  {
   Instantiate(explosionPrefab, target, transform.rotation);
   // The distance is measured at the moment of impact, so a player just outside 3 units escapes.
   if (Vector3.Distance(player.position, transform.position) < 3)
   {
    ((GameController)GameObject.Find("GameController").GetComponent(typeof(GameController))).EnemyHitPlayer();
   }
   AudioSource.PlayClipAtPoint(explosionSound, transform.position);
   Destroy(gameObject);
  }
  }
}
