using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	/// <summary>This class allows you to pool generic classes.
	/// NOTE: These pools don't automatically clone settings when spawning, and can't track individual components.</summary>
	public static class LeanClassPool<T>
		where T : class
	{
		public static T Spawn()
		{
			return Spawn(null, null);
		}

		public static T Spawn(System.Action<T> onSpawn)
		{
			return Spawn(null, onSpawn);
		}

		public static T Spawn(System.Predicate<T> match)
		{
			return Spawn(match, null);
		}

		public static T Spawn(System.Predicate<T> match, System.Action<T> onSpawn)
		{
			// Without a match, the most recently despawned instance is reused; an empty cache
			// gives -1.
			var index = match != null ? cache.FindIndex(match) : cache.Count - 1;

			if (index >= 0)
			{
				var instance = cache[index];

				cache.RemoveAt(index);

				if (onSpawn != null) onSpawn(instance);

				return instance;
			}

			// An empty cache or no match returns null, so the caller must create an instance.
			return default(T);
		}

		public static void Despawn(T instance)
		{
			Despawn(instance, null);
		}

		public static void Despawn(T instance, System.Action<T> onDespawn)
		{
			if (instance != null)
			{
				if (onDespawn != null) onDespawn(instance);

				// Duplicates aren't checked, so despawning one instance twice lets it spawn twice.
				cache.Add(instance);
			}
		}

		static List<T> cache = new List<T>();
	}
}
