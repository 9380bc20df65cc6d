/*
 * Sets up a perspective camera and a directional light for the coach animation layer in Start, and
 * places the root sprite and the elements container. Each DoUpdate resets the coach object's world
 * position to (960, -150, 0).
 */
using UnityEngine;

public class Scene_14_mg_coach_anim : AnimationLayer
{
    [SerializeField] private GameObject m_animCoach;
    [SerializeField] private Light m_light1;
    [SerializeField] private GameObject m_elementsContainer;
    
    public override void Awake()
    {
        base.Awake();
    }
    
    public override void Start()
    {
        base.Start();
        
        // Switched to perspective so the fieldOfView set below takes effect.
        m_animCamera.orthographic = false;
        m_animCamera.far = 16000f;
        m_animCamera.near = 8f;
        m_animCamera.fieldOfView = 20f;
        m_animCamera.transform.localPosition = new Vector3(960f, 667.4506f, -4338.527f);
        m_animCamera.transform.eulerAngles = new Vector3(2.16f, 0f, 0f);
        m_light1.type = LightType.Directional;
        m_light1.intensity = 1.25f;
        m_light1.transform.position = new Vector3(907.215f, 429.0695f, -461.0504f);
        m_light1.transform.eulerAngles = new Vector3(25.7f, 0f, 0f);
        m_rootSprite.transform.localPosition = new Vector3(m_rootSprite.pos.x, m_rootSprite.pos.y, -102f);
        m_elementsContainer.transform.localPosition = new Vector3(-1.058125f, 0.2232856f, -0.4660453f);
    }
    
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        m_animCoach.transform.position = new Vector3(960, -150, 0);
    }
}
