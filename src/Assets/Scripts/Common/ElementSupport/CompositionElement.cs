using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// A layer of a composition: a sprite with an Animator (its key frames and life time) that its
/// composition drives (manualUpdate). Rewind(time) shows the layer at that time of the composition.
/// Showing or hiding a layer shows or hides the layers below it (those outside their life time stay hidden).
/// </summary>
public class CompositionElement : Sprite
{
	/// <summary>
	/// A layer showing the texture at texturePath, with its animator, both driven by the composition
	/// it is put in.
	/// </summary>
	public static CompositionElement Create(string texturePath)
	{
		GameObject go = new GameObject();
		go.AddComponent<Animator>().manualUpdate = true;
		CompositionElement el = go.AddComponent<CompositionElement>();
		el.manualUpdate = true;
		el.omitColliderAutoCreation = true;
		el.ignoreMouse = true;
		el.Init(Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx(texturePath));
		return el;
	}

	internal Animator animator
	{
		get { return GetComponent<Animator>(); }
	}

	/// <summary>
	/// The layers right below this one.
	/// </summary>
	internal List<CompositionElement> layers
	{
		get { return GetObjects<CompositionElement>(false); }
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		Animator a = animator;
		if (a != null && a.manualUpdate) {
			a.DoUpdate(timeDelta);
		}
	}

	/// <summary>
	/// Shows the layer as it is at time (seconds from the start of its composition).
	/// </summary>
	public virtual void Rewind(float time)
	{
		Animator a = animator;
		if (a != null) {
			a.time = time;
		}
	}

	/// <summary>
	/// True while the layer's animator is within its life time.
	/// </summary>
	internal bool alive
	{
		get
		{
			Animator a = animator;
			return a == null || a.alive;
		}
	}

	public override bool visible
	{
		get { return base.visible; }
		set
		{
			base.visible = value;
			foreach (CompositionElement layer in layers) {
				layer.visible = value && layer.alive;
			}
		}
	}
}
