/*
 * Checks the action classes on one element. Each test resets the engine, puts a MonoBehaviourEx at
 * a position, starts an action with RunAction, and advances time with Engine.Run. It then reads
 * the element's transform or what its callbacks recorded. Sequence must run its parts one after
 * another, Spawn must run them side by side, CallFunc must fire once, and MoveTo must land exactly
 * on its target.
 */
using System.Collections.Generic;
using Actions;
using UnityEngine;
using Xunit;

// The Actions namespace as the scenes use it: element.RunAction(Sequence.Create(MoveTo..., CallFunc...)).
[Collection("game")]
public class ActionTests
{
	/// <summary>
	/// Gives each test its own GameObject carrying a MonoBehaviourEx, placed at the given world
	/// position before any action starts.
	/// </summary>
	static MonoBehaviourEx NewElement(Vector3 position)
	{
		MonoBehaviourEx element = new GameObject("element").AddComponent<MonoBehaviourEx>();
		element.transform.position = position;
		return element;
	}

	[Fact]
	public void SequenceRunsItsPartsInOrderForTheSumOfTheirDurations()
	{
		UnityEngine.Engine.Reset();
		MonoBehaviourEx element = NewElement(Vector3.zero);
		List<Vector3> calls = new List<Vector3>();
		Sequence sequence = Sequence.Create(
			MoveTo.Create(1f, new Vector3(100f, 0f, 0f)),
			CallFunc.Create(() => calls.Add(element.transform.position)),
			MoveTo.Create(1f, new Vector3(100f, 100f, 0f)),
			CallFunc.Create(() => calls.Add(element.transform.position)));
		// The two moves of 1 s each give 2 s in all, so the two CallFuncs add no time.
		Assert.Equal(2f, sequence.duration);

		element.RunAction(sequence);
		Engine.Run(0.5f);
		// Half-way through the first 1 s move, x is about 50 (within 2), y has not moved, and the
		// first CallFunc has not fired.
		Assert.Equal(50f, element.transform.position.x, 2f);
		Assert.Equal(0f, element.transform.position.y);
		Assert.Empty(calls);

		Engine.Run(1f);
		// At 1.5 s the first move has ended and its CallFunc has recorded (100, 0, 0). The second
		// move is 0.5 s in, with y near 50.
		Assert.Equal(new List<Vector3> { new Vector3(100f, 0f, 0f) }, calls);
		Assert.Equal(50f, element.transform.position.y, 2f);

		// At 1.9 s the second move is still running, so the second CallFunc waits; by 2.9 s it has
		// recorded (100, 100, 0).
		Engine.Run(0.4f);
		Assert.Single(calls);
		Engine.Run(1f);
		Assert.Equal(new List<Vector3> { new Vector3(100f, 0f, 0f), new Vector3(100f, 100f, 0f) }, calls);
	}

	[Fact]
	public void SpawnRunsItsPartsTogetherForTheLongestDuration()
	{
		UnityEngine.Engine.Reset();
		MonoBehaviourEx element = NewElement(Vector3.zero);
		Spawn spawn = Spawn.Create(MoveTo.Create(1f, new Vector3(100f, 0f, 0f)), ScaleTo.Create(2f, 3f));
		// MoveTo lasts 1 s and ScaleTo 2 s, so Spawn lasts the longer of the two.
		Assert.Equal(2f, spawn.duration);

		element.RunAction(spawn);
		Engine.Run(0.5f);
		Assert.Equal(50f, element.transform.position.x, 2f);
		// The scale grows from 1 toward 3 over 2 s: at 0.5 s it is 1 + 2 × 0.5 / 2 = 1.5.
		Assert.Equal(1.5f, element.transform.localScale.x, 0.05f);

		Engine.Run(0.6f);
		// At 1.1 s the move has already stopped exactly at 100, while the scale is still growing:
		// 1 + 2 × 1.1 / 2 = 2.1.
		Assert.Equal(100f, element.transform.position.x);
		Assert.Equal(2.1f, element.transform.localScale.x, 0.05f);

		Engine.Run(1f);
		Assert.Equal(3f, element.transform.localScale.x);
	}

	[Fact]
	public void CallFuncRunOnItsOwnFiresOnce()
	{
		UnityEngine.Engine.Reset();
		int calls = 0;
		// With no sibling actions and 0.5 s of frames, the function must be called one time, not
		// once per frame.
		NewElement(Vector3.zero).RunAction(CallFunc.Create(() => calls++));

		Engine.Run(0.5f);

		Assert.Equal(1, calls);
	}

	// Given a point of the screen (Vector2), MoveTo keeps the element's depth.
	[Fact]
	public void MoveToEndsExactlyOnItsTarget()
	{
		UnityEngine.Engine.Reset();
		MonoBehaviourEx element = NewElement(new Vector3(3f, 4f, -5f));
		element.RunAction(MoveTo.Create(0.3f, new Vector2(7.3f, 9.1f)));

		Engine.Run(0.5f);

		// Assert.Equal goes through Vector3.Equals, which compares each component exactly, not
		// through the approximate ==.
		Assert.Equal(new Vector3(7.3f, 9.1f, -5f), element.transform.position);
	}
}
