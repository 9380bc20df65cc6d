/*
 * Shows and hides a static loading overlay made of an optional frozen screenshot and a looping
 * sand-clock sprite. ShowLoadingAnim builds both, and HideLoadingAnim fades them out and destroys
 * them afterwards.
 */
using UnityEngine;

	public class LoadingAnimation : MonoBehaviourEx
	{
        private static Sprite m_screenShot = null;
        private static MonoBehaviourEx s_anim = null;
		private static float s_fadeOutDuration = 0.5f;
		private static Vector2 s_animationPos = Vector2.zero;

        #region For "sand clock" type animation
        private static void ShowLoadingAnimImpl()
        {
			// A zero position means none was set. ShowLoadingAnim resets it to zero after each
			// call, so a position set through animationPos applies to one show only.
			if(s_animationPos == Vector2.zero)
			{
				s_animationPos = UI.middle;
			}

            // Keeps at most one sand clock alive by destroying the previous one first.
            if(s_anim != null)
            {
                GameObject.Destroy(s_anim.gameObject);
            }

            s_anim = CreateLoadingAnimation();
			s_anim.transform.position = new Vector3(animationPos.x, animationPos.y, -8000f);
        }

        private static void HideLoadingAnimImpl()
        {
            if (s_anim != null)
            {
                s_anim.RunAction(
                    Actions.Sequence.Create(
                    Actions.FadeOut.Create(0.25f),
                    Actions.CallFunc.Create(() => GameObject.Destroy(s_anim.gameObject))
                    )
                    );
            }
        }

        private static GameElement CreateLoadingAnimation()
        {
			var texture = WebPTexturesCache.GetTextureEx("gui/common/sand_clock_anim");
			// The sheet holds 5 rows by 4 columns, which is 20 cells. Of these, 19 frames play at
			// 10 FPS, so one loop lasts about 1.9 s.
			var sprite = Sprite.Create("sand_clock", Shader.Find("evnodor/Normal"), texture, new Vector2(67, 67));
			sprite.rowsCount = 5;
			sprite.colsCount = 4;
			sprite.framesCount = 19;
            sprite.FPS = 10;
            sprite.autoPlayType = ChangeType.StartToEndCycled;
			return sprite;
        }
        #endregion

		
		public static float fadeOutDuration
		{
			get
			{
				return s_fadeOutDuration;
			}
		}


		public static Vector2 animationPos
		{
			get
			{
				return s_animationPos;
			}
			set
			{
				s_animationPos = value;
			}
		}

		public static void ShowLoadingAnim()
		{
			ShowLoadingAnim(false, true);
		}

		public static void ShowLoadingAnim(bool withScreenShot, bool showCustomAnimation)
		{
            // The screenshot is made only once until it is destroyed and spans the camera view.
            // For example, height 768 with aspect 4:3 gives 1024 by 768, centered on screen.
            if (m_screenShot == null && withScreenShot)
			{
				var format = RenderTextureFormat.RGB565;

				var cameraSize = new Vector2(App.ScreenHeight * App.instance.camera.aspect, App.ScreenHeight); 
				var position = new Vector3(App.ScreenWidth / 2 - 0.5f, cameraSize.y / 2 - 0.5f, -2500F);

				m_screenShot = Sprite.Create("screen_shot", null, null, cameraSize / 2, cameraSize);
				m_screenShot.texture = ScreenShot.Make(format, "Default");
				m_screenShot.transform.position = position;
			}

            if(showCustomAnimation)
            {
                ShowLoadingAnimImpl();               
            }

			s_animationPos = Vector2.zero;
		}

		public static void HideLoadingAnim()
		{
			if (m_screenShot != null)
			{
                FadeOut();

				// Destroys the screenshot 0.1 s after its 0.5 s fade ends; the null check covers a
				// screenshot that is already destroyed by then.
				App.instance.AddTimer(s_fadeOutDuration + 0.1f, t =>
				{
					if (m_screenShot != null)
					{
						GameObject.DestroyImmediate(m_screenShot.gameObject);
					}
				});
			}
			HideLoadingAnimImpl();
		}

		private static void FadeOut()
		{
			bool noChangeOpacity = false;
			if(!noChangeOpacity)
			{
				m_screenShot.FadeOut();
			}

		}
	}
