using UnityEngine;
using Xunit;

// Compositions as the generated scene code builds them (ZoomScene, Scene.amination): a sequence playing on its own,
// a layer with an Animator keyed from (0,0) at 0 s to (100,0) at 1 s.
[Collection("game")]
public class CompositionSequenceTests
{
	static CompositionSequence NewComposition(out CompositionElement layer)
	{
		CompositionSequence composition = CompositionSequence.Create();
		composition.manualUpdate = false;
		composition.duration = 1f;

		layer = CompositionElement.Create("texture/common/derbis_anim");
		layer.transform.parent = composition.transform;
		Animator animator = layer.GetComponent<Animator>();
		// With keys at 0 s and 1 s, the layer is at x = 50 at 0.5 s.
		animator.SetKey(Animator.Trace.Position, 0f, Vector2.zero);
		animator.SetKey(Animator.Trace.Position, 1f, new Vector2(100f, 0f));
		animator.Play();
		return composition;
	}

	[Fact]
	public void PlayedSequenceFinishesOnceAtItsLastFrame()
	{
		UnityEngine.Engine.Reset();
		CompositionElement layer;
		CompositionSequence composition = NewComposition(out layer);
		int finished = 0;
		composition.onFinish += s => finished++;

		composition.Play();
		Engine.Run(0.5f);
		Assert.Equal(0, finished);
		Assert.Equal(50f, layer.pos.x, 2f);

		// At 1.1 s the sequence is past its 1 s end and stands exactly on the last key.
		Engine.Run(0.6f);
		Assert.Equal(1, finished);
		Assert.Equal(new Vector2(100f, 0f), layer.pos);
		// Running on must not raise onFinish a second time.
		Engine.Run(1f);
		Assert.Equal(1, finished);
	}

	// Scenes show an animation already seen at its end (Rewind(true)) and an unseen one at its start (Rewind(false)).
	[Fact]
	public void RewindShowsTheFirstOrTheLastFrame()
	{
		UnityEngine.Engine.Reset();
		CompositionElement layer;
		CompositionSequence composition = NewComposition(out layer);

		composition.Rewind(true);
		Assert.Equal(new Vector2(100f, 0f), layer.pos);
		composition.Rewind(false);
		Assert.Equal(Vector2.zero, layer.pos);
	}

	[Fact]
	public void CyclicSequenceKeepsPlaying()
	{
		UnityEngine.Engine.Reset();
		CompositionElement layer;
		CompositionSequence composition = NewComposition(out layer);
		composition.cyclic = true;
		int finished = 0;
		composition.onFinish += s => finished++;

		composition.Play();
		// 2.5 s is two full loops plus 0.5 s, so x is back near 50 and onFinish never fires.
		Engine.Run(2.5f);

		Assert.Equal(0, finished);
		Assert.Equal(50f, layer.pos.x, 3f);
	}
}
