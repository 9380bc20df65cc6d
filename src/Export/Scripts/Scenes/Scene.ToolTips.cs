/*
 * Shows localized tips and manages the sparkle shown on attraction targets. DoAddAttractionStar
 * makes a sparkle sprite, parents it to the element and stores it in the element's userInfo under
 * "sparkle". The show, hide, toggle and delay helpers read that entry and do nothing for elements
 * without one.
 */
using UnityEngine;

public partial class Scene : Screen
{
	private void DoShowTip(string tipID)
	{
		AudioSystem.PlaySound("common/show_tip", false);
		// The tip text comes from the "tips" localization table, with tipID as its key.
		IngamePanel.ShowTip(Localization.GetString(tipID, "tips"));
	}

	private void DoAddAttractionStar(GameElement obj)
	{
		// No star if attraction is off
		if (obj == null || obj.userInfo.ContainsKey("sparkle") || Profiles.current.options.gameType>0)
			return;
		
		GameObject go = new GameObject("sparcle_" + obj.name);
		Sprite sp = go.AddComponent<Sprite>();
		sp.Init(Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx("particles/textures/particles4"));
        Vector2 newHotSpotInWorld = new Vector2(sp.width / 2, sp.height / 2);
        Vector2 oldHotSpotInWorld = sp.hotSpot;
        // Moving the hot spot to the centre and then shifting the position by the difference
        // between the old and new hot spots keeps the sprite in place on screen.
        sp.hotSpot = newHotSpotInWorld;
        sp.transform.position += sp.transform.TransformPoint(sp.hotSpot) - sp.transform.TransformPoint(oldHotSpotInWorld);
        sp.Resize();
        Sparkle sparkle = go.AddComponent<Sparkle>();
		go.transform.parent = obj.transform;
		// Placed at the element's position, so the sparkle's centre sits on the element's position
		// point.
		go.transform.position = obj.transform.position;
		obj.userInfo.Add("sparkle", go);
		// From now on the sparkle is switched on and off with the element's visibility; it starts
		// inactive when the element is hidden.
		obj.onToggleVisible += ToggleSparkleVisible;
		if (!obj.visible)
			go.SetActive(false);
		CorrectSparkle(sparkle);
	}

	public virtual void CorrectSparkle(Sparkle sp)
	{
		Vector3 posSparkle = sp.transform.localPosition;
		// A local z of -1 puts the sparkle just in front of its parent element.
		posSparkle.z = -1.0f;
		sp.transform.localPosition = posSparkle;
	}

	protected void ToggleSparkleVisible(GameElement element)
	{
        if (element != null)
		{
			if (element.userInfo.ContainsKey("sparkle"))
			{
				GameObject star = element.userInfo["sparkle"] as GameObject;
				star.SetActive(element.visible);
            }
        }
    }

    protected void HideSparkle(GameElement element)
	{
		if (element != null)
        {
            if (element.userInfo.ContainsKey("sparkle"))
			{
				GameObject star = element.userInfo["sparkle"] as GameObject;
				star.SetActive(false);
            }
        }
    }

    protected void ShowSparkle(GameElement element)
    {
        if (element != null)
        {
            if (element.userInfo.ContainsKey("sparkle"))
            {
                GameObject star = element.userInfo["sparkle"] as GameObject;
                star.SetActive(true);
            }
        }
    }

    protected void SetSparkleDelay(GameElement element, float delay)
    {
        if (element != null)
        {
            if (element.userInfo.ContainsKey("sparkle"))
            {
                GameObject star = element.userInfo["sparkle"] as GameObject;
                // Sets the Sparkle component's pause to the given delay.
                star.GetComponent<Sparkle>().pause = delay;
            }
        }
    }
}
