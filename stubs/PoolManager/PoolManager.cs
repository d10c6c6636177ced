// Stand-in for PoolManager: named pools of reusable objects. A pool registers itself by name when
// awoken; Spawn reuses a despawned instance of a prefab or clones it, Despawn puts it away.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {

	public static class PoolManager {

		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict {

		private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		internal SpawnPoolsDict() {
		}

		public SpawnPool this[string poolName] {
			get {
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool)) {
					throw new KeyNotFoundException("[PoolManager] no pool named " + poolName);
				}
				return pool;
			}
		}

		// A pool of the same name made later (the next gameplay scene) replaces the earlier one.
		internal void Register(SpawnPool pool) {
			pools[pool.poolName] = pool;
		}
	}

	public class SpawnPool : MonoBehaviour {

		public string poolName;

		// Made in Awake, so a pool cloned from a prefab does not share them with the prefab.
		private Dictionary<Transform, Transform> prefabOf;
		private Dictionary<Transform, List<Transform>> despawned;

		void Awake() {
			prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
			despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
			PoolManager.Pools.Register(this);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent) {
			Transform instance = null;
			List<Transform> waiting;
			if (despawned.TryGetValue(prefab, out waiting)) {
				// Instances destroyed while put away (for example with their parent) are skipped.
				while (instance == null && waiting.Count > 0) {
					instance = waiting[waiting.Count - 1];
					waiting.RemoveAt(waiting.Count - 1);
				}
			}
			if (instance == null) {
				GameObject clone = (GameObject)Object.Instantiate(prefab.gameObject, pos, rot);
				instance = clone.transform;
				prefabOf[instance] = prefab;
			}
			instance.parent = parent;
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public void Despawn(Transform instance) {
			if (instance == null) {
				return;
			}
			Transform prefab;
			if (!prefabOf.TryGetValue(instance, out prefab)) {
				Debug.Log("[PoolManager] " + poolName + " did not spawn " + instance.name + ", so it is not despawned");
				return;
			}
			List<Transform> waiting;
			if (!despawned.TryGetValue(prefab, out waiting)) {
				waiting = new List<Transform>();
				despawned[prefab] = waiting;
			}
			// A second despawn of the same instance is ignored, so it is never handed out twice.
			if (waiting.Contains(instance)) {
				return;
			}
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			waiting.Add(instance);
		}
	}
}
