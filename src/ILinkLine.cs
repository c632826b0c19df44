/*
 * Declares settings for spawning a particle prefab between two objects at an interval and speed.
 */
using UnityEngine;

public interface ILinkLine {
	GameObject ParticlePrefab { get; set; }
	GameObject From { get; set; }
	GameObject To { get; set; }
	float SpawnInterval { get; set; }
	float Speed { get; set; }
}
