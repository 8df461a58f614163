/*
 * Spawns a decal at each point where this object's particles hit another object. Each decal is
 * oriented so its up axis points into the surface and is parented to the hit object while keeping
 * its world pose.
 */
using UnityEngine;
using System.Collections.Generic;
using RalnoVex;

public class ParticleSpawnConfig : MonoBehaviour
{
    public SpawnablePrefabConfig particleDecal;

    private ParticleSystem partSystem;
    private List<ParticleCollisionEvent> collisionEvents;

    // Start is called before the first frame update
    void Start()
    {
        partSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Fills the reused list with the hits on other and returns how many entries are valid.
        int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(partSystem, other, collisionEvents);
        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 contactPoint = collisionEvents[i].intersection;
            Vector3 normal = collisionEvents[i].normal;

            particleDecal.Spawn(contactPoint, Quaternion.FromToRotation(Vector3.up, -normal)).SetParent(other.transform, true);
        }
    }
}
