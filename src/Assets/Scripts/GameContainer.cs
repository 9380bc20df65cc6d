/*
 * Setting visible also passes the new value to every GameElement returned by
 * GetObjects<GameElement>(true).
 */
using UnityEngine;

public class GameContainer : GameElement
{
	public override bool visible {
		get {
			return base.visible;
		}
		set {
			base.visible = value;
			GameElement[] elements = this.GetObjects<GameElement>(true);
			foreach (GameElement element in elements){
				element.visible = value;
			}
		}
	}
}
