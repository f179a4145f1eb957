/*
 * Destroys its own object three seconds after Start, counting down in scaled time.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleControl : MonoBehaviour
{
 private float deathTimer;

 public virtual void Start()
 {
  deathTimer = 3;
 }

 public virtual void Update()
 {
  deathTimer -= Time.deltaTime;
  if (deathTimer <= 0)
  {
   Destroy(gameObject);
  }
  }
}
