/*
 * Drives a zoomed chute scene through two chained tool tasks. When Start runs, a looping stream
 * sound begins. Finding the pouch grass reveals the bucket zone, destroys the small-stream
 * animation and replaces it with the looping upward-stream animation and sound. Applying the empty
 * bucket swaps the bucket zone for the retort zone and grants "12_bucket_water". The scene then
 * disables itself once the found-tool screen reports back.
 */
using UnityEngine;

public class Scene_12_zoom_chute : ZoomSceneTall
{
    #region Fields.

    public const string GS_BUCKET_APPLYED = "12_zoom_chute_bucket_applyed";

    [SerializeField] ActiveZone m_zoneApplyBucket;
    [SerializeField] ActiveZone m_zoneApplyRetort;
    [SerializeField] ActiveZone m_zoneTakePouchGrass;
    [SerializeField] CompositionSequence m_animationApplyBucket;
    [SerializeField] CompositionSequence m_animationApplyRetort;
    [SerializeField] CompositionSequence m_animationStreamUp;
    [SerializeField] CompositionSequence m_animationSmallStream;

    
    [SerializeField] Sprite m_layerPouchGrass;

    #endregion

    #region GameScene implementation.

    public override void Awake()
    {
        base.Awake();
        // m_animationSmallStream is not stopped here, so it stays visible and playing until the
        // pouch-grass callback destroys it.
        m_animationApplyBucket.StopAndHide();
        m_animationApplyRetort.StopAndHide();
        m_animationStreamUp.StopAndHide();
        
        m_zoneApplyRetort.Hide();
        m_zoneApplyBucket.Hide();
    }

    public override void Start()
    {
        base.Start();
        PlaySound("12/12_zoom_chute_sream_3", true);
        AddFindToolTask("12_pouch_grass", m_layerPouchGrass.gameObject, m_zoneTakePouchGrass, delegate (Task task) {
            m_zoneApplyBucket.Show();
            Destroy(m_animationSmallStream.gameObject);
            StopSound("12/12_zoom_chute_sream_3");
            PlayAnimWithSound(m_animationStreamUp, "12/12_zoom_chute", true);
        });

        AddApplyToolTask("13_empty_bucket", m_zoneApplyBucket, delegate (Task task) {
            
            m_zoneApplyBucket.Hide();
            m_zoneApplyRetort.Show();

            // False on the first application. True when the scene is rebuilt after the task was
            // already completed, where the end state is restored without animation.
            if (!task.complete)
            {
                // Stays true while the fill animation runs and is cleared in its onFinish, after
                // the bucket is granted.
                isNeededVisit = true;
                GameState.Set(GS_BUCKET_APPLYED);
                var animPlayer = PlayAnimWithSound(m_animationApplyBucket, "12/12_zoom_chute_bucket", false);
                // Uses += so any handler PlayAnimWithSound already attached still runs.
                animPlayer.onFinish += delegate (CompositionSequence finish) 
                {
                    Destroy(m_animationApplyBucket.gameObject);
                    ToolFoundScreen.Show(Tools.Add("12_bucket_water"), delegate (ToolFoundScreen OnToolFoundFinish) {
                        DisableAt(ZoomScene.DisablingTime);
                    });
                    isNeededVisit = false;
                };
            }
            else
            {
                Destroy(m_animationApplyBucket.gameObject);
                // Checked so a completed task does not grant a second bucket if the player still
                // holds the first.
                if (!Tools.Have("12_bucket_water"))
                {
                    ToolFoundScreen.Show(Tools.Add("12_bucket_water"),delegate (ToolFoundScreen OnToolFoundFinish) {
                        DisableAt(ZoomScene.DisablingTime);
                    });
                    isNeededVisit = false;
                }
                
            }
        },"12_zoom_chute_on_click_water", false);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("12_zoom_chute_on_first_visit");
    }

    #endregion
}
