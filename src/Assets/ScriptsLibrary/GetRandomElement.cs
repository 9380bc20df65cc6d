/*
 * Random picks and shuffles over lists, all drawing on one shared System.Random seeded from the
 * clock. NewRandomGenerator replaces that shared generator for every later call.
 */
using System;
using System.Collections.Generic;

public static class Randomizer {
	public delegate bool Filter<T>(T obj);

	public static Random globalRandomGenerator = NewRandomGenerator();

	/// <summary>
	/// An empty list gives default(T); otherwise Int's inclusive bounds make every index equally
	/// likely.
	/// </summary>
	public static T Select<T>(IList<T> container) {
		if (container.Count == 0) {
			return default(T);
		}
		return container[Int(0, container.Count - 1)];
	}

	public static T Select<T>(IList<T> container, Filter<T> filter) {
		// Reservoir sampling: the n-th match replaces the pick with chance 1/n, so each of three
		// matches ends up chosen with chance 1/3, and no match gives default(T). Making the
		// generator also reseeds the shared one.
		Random randomGenerator = NewRandomGenerator();
		T variant = default(T);
		int matches = 0;
		foreach (T obj in container) {
			if (filter(obj)) {
				if (randomGenerator.Next(++matches) == 0)
					variant = obj;
			}
		}
		return variant;
	}

	public static IEnumerable<T> Select<T>(IList<T> container, int count, Filter<T> filter) {
		List<T> items = new List<T>();
		foreach (T obj in container) {
			if (filter(obj)) {
				items.Add(obj);
			}
		}

		// Shuffled, then cut to the first count items, so no element appears twice.
		items = SortList<T>(items);

		if (count < items.Count)
			items.RemoveRange(count, items.Count - count);

		return items;
	}

	public static IEnumerable<T> Select<T>(IList<T> container, int count) {
		List<T> items = new List<T>();
		for (int i = 0; i < container.Count; ++i) {
			items.Add(container[i]);
		}
		items = SortList<T>(items);

		if (count < items.Count)
			items.RemoveRange(count, items.Count - count);

		return items;
	}

	/// <summary>
	/// Random permutation: moves a uniformly chosen remaining element to the result, over and over
	/// until none remain.
	/// </summary>
	static List<T> SortList<T>(IList<T> container) {
		List<T> result = new List<T>();
		List<T> work = new List<T>(container);
		while (work.Count != 0) {
			int i = Int(0, work.Count - 1);
			result.Add(work[i]);
			work.RemoveAt(i);
		}
		return result;
	}

	static T GetFirst<T>(IEnumerator<T> enumerator) {
		enumerator.MoveNext();
		return enumerator.Current;
	}

	public static Random NewRandomGenerator() {
		globalRandomGenerator = new Random((int)DateTime.Now.Ticks);
		return globalRandomGenerator;
	}

	public static int Int(int min, int max) {
		return globalRandomGenerator.Next(min, max + 1);
	}

	public static float Float(float min, float max) {
		return (float)globalRandomGenerator.NextDouble() * (max - min) + min;
	}

	/// <summary>
	/// Unlike Int, max is excluded here.
	/// </summary>
	public static byte Byte(byte min, byte max) {
		return (byte)globalRandomGenerator.Next(min, max);
	}

	public static bool Bool() {
		return globalRandomGenerator.Next(2) > 0;
	}
}
