/*
 * Builds and animates the on-screen tutorial overlay for one screen: a window sprite with centred
 * step text, a right-aligned action line, a skip button and pointing arrows. The constructor
 * creates everything under a single root parented to the screen, hidden or transparent. ShowStep
 * then places the window at the step's position, fills in localized texts and adds one animated
 * arrow per target. HideStep destroys the arrows and hides the rest, HideAll only hides, and
 * Destroy removes the root with everything parented under it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialDisplay {
    /// <summary>
    /// Window sprite size, also used in the radius value inside CalculateArrowDirectionAndPosition.
    /// </summary>
    private const float WINDOW_WIGHT = 677f;
    private const float WINDOW_HEIGHT = 343f;
    /// <summary>
    /// Width passed to AlignWords for both text lines.
    /// </summary>
    private const float TEXT_ALIGMENT = 580f;
    private const int ARROW_TEXTURE_WIDTH = 180;
    private const int ARROW_TEXTURE_HEIGHT = 106;
    
    /// <summary>
    /// Root of the overlay; window and arrows hang under it, and the texts and skip button hang
    /// under the window.
    /// </summary>
    private GameObject m_tutorialObject;
    private Sprite m_window;
    private TextMesh m_text;
    private TextMesh m_actionText;
    private TextButton m_skipButton;
    private Tutorial2Step m_currentStep;
    private Screen m_currentScene;
    private List<Sprite> m_arrows = new List<Sprite>();
    
    public TutorialDisplay( Screen scene) {
        m_currentScene = scene;
        m_tutorialObject = new GameObject( "tutorial" );
        m_tutorialObject.transform.parent = m_currentScene.transform;
        m_tutorialObject.transform.position = new Vector3( 0, 0, -8000 );

        m_window = Sprite.Create( "window", Shader.Find( "evnodor/Sprites/Normal" ),
                WebPTexturesCache.GetTextureEx( "tutorial/texture/tutorial_window" ),
                new Vector2( WINDOW_WIGHT, WINDOW_HEIGHT ) );
        // The window starts transparent; ShowWindow resets its opacity and fades it in.
        m_window.opacity = 0f;
        m_window.transform.parent = m_tutorialObject.transform;
        m_window.HotSpotToCenter();
        m_window.ignoreMouse = true;

        GameObject textObject = new GameObject( "text_area" );
        textObject.transform.parent = m_window.transform;
        textObject.transform.localPosition = new Vector3( 0, 10, -2f );
        m_text = textObject.AddComponent<TextMesh>();
        m_text.font = (Font)Resources.Load( "gui/font/Oranienbaum" );
        m_text.anchor = TextAnchor.MiddleCenter;
        m_text.alignment = TextAlignment.Center;
        m_text.characterSize = 8f;
        MeshRenderer renderer = textObject.AddComponent<MeshRenderer>();
        renderer.castShadows = true;
        renderer.receiveShadows = true;
        renderer.material = m_text.font.material;
		// The cream text colour is applied only when GlobalHint.NeedCollectGameInfo is false;
		// otherwise the font material keeps its own colour.
		if (!GlobalHint.NeedCollectGameInfo) {
				renderer.material.color = new Color32(241, 238, 195, 255);
		}
        // Text stays hidden until ShowWindow enables the renderer.
        renderer.enabled = false;
        m_text.AlignWords( TEXT_ALIGMENT );

        GameObject actionTextObject = new GameObject( "click_text_area" );
        actionTextObject.transform.parent = m_window.transform;
        // The action line sits toward the window's bottom right and is anchored lower-right, so
        // longer text extends leftwards from that corner.
        actionTextObject.transform.localPosition = new Vector3( 270, -130, -2 );
        m_actionText = actionTextObject.AddComponent<TextMesh>();
        m_actionText.font = (Font)Resources.Load( "gui/font/Oranienbaum" );
        m_actionText.anchor = TextAnchor.LowerRight;
        m_actionText.characterSize = 7f;
        m_actionText.alignment = TextAlignment.Right;
        MeshRenderer renderer2 = actionTextObject.AddComponent<MeshRenderer>();
        renderer2.castShadows = true;
        renderer2.receiveShadows = true;
        renderer2.material = m_actionText.font.material;
		if (!GlobalHint.NeedCollectGameInfo) {
			renderer2.material.color = new Color32(241, 238, 195, 255);
		}
        renderer2.enabled = false;
        m_actionText.AlignWords( TEXT_ALIGMENT );

        // Parented to the window so it moves with it; Tutorial2 attaches the click handler.
        // Colours for the four button states are set here, and the text starts in the default
        // colour.
        m_skipButton = TextButton.Create( "skip_button", Shader.Find( "evnodor/Sprites/Normal" ),
            WebPTexturesCache.GetTextureEx( "tutorial/texture/tutorial_btn_skip" ), new Vector2( 181, 74 ) );
        m_skipButton.transform.parent = m_window.transform;
        m_skipButton.transform.localPosition = new Vector3( 246, 153, -50 );
        m_skipButton.MouseEnterSound = "common/button_enter";
        m_skipButton.MouseClickSound = "common/button_click";
        m_skipButton.m_text.font = (Font)Resources.Load( "gui/font/Oranienbaum" );
        m_skipButton.m_text.renderer.material = m_skipButton.m_text.font.material;
        m_skipButton.m_text.text = Localization.GetString( "tutorial_skip_button" );
        m_skipButton.m_text.characterSize = 7f;
        m_skipButton.m_defaultColor = new Color( 183 / 255f, 190 / 255f, 148 / 255f );
        m_skipButton.m_overColor = new Color( 253 / 255f, 255 / 255f, 206 / 255f );
        m_skipButton.m_pressedColor = new Color( 234 / 255f, 244 / 255f, 191 / 255f );
        m_skipButton.m_disableColor = new Color( 174 / 255f, 175 / 255f, 167 / 255f );
        m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
        // Hidden until ShowStep runs.
        m_skipButton.Hide();
        m_skipButton.FitToFrame();
    }
    private static Point m_offset = new Point( 140, 30 );


    public TextButton skipButton {
        get { return m_skipButton; }
    }

    public Sprite window {
        get { return m_window; }
    }

    public Transform transform {
        get { return m_tutorialObject.transform; }
    }

    /// <summary>
    /// Each call creates a new sprite per target and appends it to m_arrows; earlier arrows stay
    /// until HideStep destroys them. It reads m_currentStep, which only ShowStep sets, so ShowStep
    /// must have run first.
    /// </summary>
    public void ShowArrows( IEnumerable<Vector2> arrowTargets ) {
        foreach ( Vector2 target in arrowTargets ) {
            float angle;
            Vector2 position;
            CalculateArrowDirectionAndPosition( out angle, out position, target );

            Sprite arrow = Sprite.Create( "tutorial_arrow", Shader.Find( "evnodor/Sprites/Normal" ), WebPTexturesCache.GetTextureEx( "tutorial/texture/tutorial_arrow" ),
                new Vector2( ARROW_TEXTURE_WIDTH, ARROW_TEXTURE_HEIGHT ) );
            
            arrow.transform.parent = m_tutorialObject.transform;
            arrow.opacity = 0;
            arrow.HotSpotToCenter();
            arrow.transform.localPosition = position;
            arrow.transform.eulerAngles = new Vector3(0, 0, angle);
            arrow.ignoreMouse = true;
            arrow.collider.enabled = false;
            arrow.collider.enabled = true;
            arrow.FadeIn();
            // Depth is set after the local position, and both movement actions below also target
            // -360 so the arrow keeps this depth.
            arrow.z = -360;

            //Анимация смещения стрелки в обратную стороны на 20 пикселей
            Vector2 backStepPoint = (target - new Vector2( m_currentStep.position.x, m_currentStep.position.y ));
            backStepPoint.Normalize();
            Vector2 backTargetPosition = position + backStepPoint * 20;
            Actions.LocalMoveTo a1 = Actions.LocalMoveTo.Create( 0.5f, new Vector3( backTargetPosition.x, backTargetPosition.y, -360 ) );
            Actions.LocalMoveTo a2 = Actions.LocalMoveTo.Create( 0.5f, new Vector3( position.x, position.y, -360 ) );

            Actions.Repeat repeat = Actions.Repeat.Create( Actions.Sequence.Create( a1, a2 ), -1 );
            arrow.RunAction( repeat );

            m_arrows.Add( arrow );
        }
    }
    /// <summary>
    /// Проецирует угол и позицию стрелки
    /// </summary>
    /// <param name="angle">проецируемый угол</param>
    /// <param name="position">проецируемая позиция</param>
    /// <param name="targetPosition">точка к которой проецируется стрелка</param>
    private void CalculateArrowDirectionAndPosition( out float angle,  out Vector2 position, Vector2 targetPosition ) {
        Vector2 pointA = m_currentStep.position;
        Vector2 pointB = targetPosition;
        Vector2 pointC = new Vector2( pointB.x, pointA.y );

        // With A the window and B the target, C shares A's y, so c is always 0 and d equals b. The
        // arctangent argument then reduces to (A.y-B.y)/(B.x-A.x), giving an angle of
        // atan((B.y-A.y)/(B.x-A.x)) in degrees.
        float a = pointC.y - pointB.y;
        float b = pointB.x - pointA.x;
        float c = pointA.y - pointC.y;
        float d = pointC.x - pointA.x;

        // Exactly horizontal or vertical lines are handled first, because the general formula's
        // denominator b*d is zero when the x values match.
        if ( Math.Abs( pointA.y - pointB.y ) < float.Epsilon ) {
            // y координаты равны
            angle = ( pointA.x > pointB.x ? ARROW_TEXTURE_WIDTH : 0  );
        }
        else if ( Math.Abs( pointA.x - pointB.x ) < float.Epsilon ) {
            // x координаты равны
            angle = ( pointA.y > pointB.y ? 270 : 90 );
        }
        else {
            // Example with A=(0,0): B=(100,100) gives 45; B=(-100,-100) gives 45+180=225;
            // B=(-100,100) gives -45-180, which is 135. The angle therefore points from the window
            // toward the target.
            angle = -Mathf.Atan( ( a * d - c * b ) / ( a * c + b * d ) ) * Mathf.Rad2Deg;
            
            if ( ( pointA.y > pointB.y && pointA.x > pointB.x ) ) {
                angle += 180;
            }
            if ( pointA.x > pointB.x && pointA.y < pointB.y ) {
                angle -= 180;
            }
        }

        float r = (float)Math.Sqrt( Mathf.Pow( WINDOW_WIGHT, 2f ) + Mathf.Pow( WINDOW_HEIGHT, 2f ) ) / 2;
        
        Vector2 offsetDirection = pointA - pointB;
            offsetDirection.Normalize();
        // The arrow centre sits 180 units from the target, back along the line toward the window.
        // Example: window (0,0) and target (100,0) give direction (-1,0) and position (-80,0).
        position = targetPosition + offsetDirection * 180;
    }

    /// <summary>
    /// Localizes both keys from the tutorial table, positions the window and fades it in, then
    /// snaps the action line's y. Each call adds another GameElement to both text objects to fade
    /// them in.
    /// </summary>
    private void ShowWindow( Vector3 position, string text, string actionText ) {
        m_window.transform.localPosition = position;
        m_actionText.text = Localization.GetString( actionText, "tutorial" );
        m_text.text = Localization.GetString( text, "tutorial" );
        m_window.opacity = 0;
        m_window.Show();
        m_window.FadeIn();
        m_text.AlignWords(TEXT_ALIGMENT);
        m_actionText.AlignWords( TEXT_ALIGMENT );
        Align( m_actionText.transform, 1.5f );
        m_text.renderer.enabled = true;
        m_actionText.renderer.enabled = true;

        m_text.gameObject.AddComponent<GameElement>().FadeIn();
        m_actionText.gameObject.AddComponent<GameElement>().FadeIn();
    }

    /// <summary>
    /// Snaps world y toward zero to a multiple of step, working in tenths through int truncation.
    /// Example: y 37.3 with step 1.5 gives 373 % 15 = 13, so y becomes (373-13)/10 = 36.0; y -37.3
    /// becomes -36.0.
    /// </summary>
    private void Align( Transform transform, float step ) {
        float newY = transform.position.y;
        int roundW = (int)(newY * 10) % (int)(step * 10);
        newY = (newY * 10 - roundW) / 10;
        transform.position = new Vector3( transform.position.x, newY, transform.position.z );
    }

    public void ShowStep( Tutorial2Step step ) {
        
        // Stored first because ShowArrows uses this step's position for every arrow's angle and
        // placement.
        m_currentStep = step;
        skipButton.Show();
        ShowWindow( m_currentStep.position, m_currentStep.text, m_currentStep.actionText );
        ShowArrows( m_currentStep.arrows );
    }

    /// <summary>
    /// Destroying the root also removes the window, texts, skip button and arrows parented under
    /// it; Unity's bool test skips a root that is already destroyed.
    /// </summary>
    public void Destroy() {
        if ( m_tutorialObject ) {
            GameObject.Destroy( m_tutorialObject );
        }
    }


    /// <summary>
    /// Only hides the arrows; the sprites stay in m_arrows until HideStep destroys them.
    /// </summary>
    public void HideArrows() {
        foreach ( Sprite arrow in m_arrows ) {
            arrow.Hide();
        }
    }

    /// <summary>
    /// Hides and destroys every listed arrow. If the window or skip button has been destroyed,
    /// Unity's bool test fails and the method returns before clearing m_arrows.
    /// </summary>
    public void HideStep( Tutorial2Step step ) {
        foreach ( Sprite a in m_arrows ) {
            a.Hide();
            GameObject.Destroy( a );
        }

        if ( !m_skipButton || !m_window ) {
            return;
        }
        m_skipButton.Hide();
        m_window.Hide();
        m_text.renderer.enabled = false;
        m_actionText.renderer.enabled = false;
        m_arrows.Clear();
    }

    /// <summary>
    /// Hides without destroying anything, guarding the window, button and texts with Unity's
    /// destroyed-object check. The arrows stay listed for a later HideStep.
    /// </summary>
    public void HideAll() {
        foreach (Sprite a in m_arrows) {
            a.Hide();
        }
        if ( m_window ) {
            m_window.Hide();
        }
        if ( m_skipButton ) {
            m_skipButton.Hide();
        }
        if (m_text) {
            m_text.renderer.enabled = false;
        }
        if (m_actionText) {
            m_actionText.renderer.enabled = false;
        }
    }
}
