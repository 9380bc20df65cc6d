/*
 * Runs the goose-cage close-up, whose state depends on whether the cage latch has been opened.
 * Until the latch is opened, the goose idle animation repeats with random pauses and the gem zone
 * is hidden. Once it is opened, the goose is removed and the gem can be found. Opening the latch
 * sets GS_UNLOCK_CAGE and closes the zoom. The parent scene reads that flag to play the goose
 * running off and then reopens this zoom. On a later use of the latch, the feather falls once so
 * the quill can be found, and the zoom disables itself when both the quill and the gem are held.
 */
using System;
using System.Linq;
using UnityEngine;

public class Scene_25_zoom_goose : ZoomSceneTall 
{
    //Game state
    public const string GS_UNLOCK_CAGE = "25_zoom_goose_unlock_cage_clicked";
    /// <summary>
    /// Also read by the burning-building scene to show the feather lying in the cage until the
    /// quill is picked up.
    /// </summary>
    public const string GS_25_ZOOM_GOOSE_FEATHER_FELL = "gs_25_zoom_goose_feather_fell";

    [SerializeField]
    private ActiveZone m_zoneFindFeather;
    [SerializeField]
    private ActiveZone m_zoneOpenLatch;
    [SerializeField]
    private ActiveZone m_zoneFindGem;
    //Animations
    [SerializeField]
    private CompositionSequence m_animationFallFeather;
    [SerializeField]
    private CompositionSequence m_animationGoose;
    [SerializeField]
    private CompositionSequence m_animationOpenLatch;
    //Layers
    [SerializeField]
    private Sprite m_layerStone;

    public override void Awake()
    {
        base.Awake();

        // The feather stays hidden, and its find zone stays unavailable, until the fall animation
        // has played.
        this.m_animationFallFeather.StopAndHide();
        this.m_animationOpenLatch.Stop();
        this.m_animationGoose.Stop();
        this.m_zoneFindFeather.Hide();
    }

    public override void Start()
    {
        base.Start();

        // While the cage is still locked, the goose loops and the gem is out of reach. Once it is
        // unlocked, the goose object is destroyed so it cannot reappear.
        if(!GameState.Has(GS_UNLOCK_CAGE))
        {
            // The first cycle starts after 0 s. Each later pause is drawn between 0 and 3 s
            // (minInterval 0, maxInterval 3).
            PlayRandomGoose(true, m_animationGoose, "25/25_zoom_goose_goose", 0f, 0f, 3f, 0f);
            this.m_zoneFindGem.Hide();
        }
        else
        {
            Destroy(this.m_animationGoose.gameObject);
            this.m_zoneFindGem.Show();
        }

        this.AddTriggerTask(this.m_zoneOpenLatch, task =>
        {
            this.m_zoneOpenLatch.Hide();

            // The not-complete branch is the first opening of the latch. It records the unlock and
            // closes the zoom when the animation finishes, which hands control to the parent
            // scene's OnZoomClose.
            if (task.complete == false)
            {
                this.PlayAnimWithSound(this.m_animationOpenLatch, "25/25_zoom_goose_open_latch", false)
                    .onFinish += (finish) => this.Close(this.m_closeButton);
                GameState.Set(GS_UNLOCK_CAGE, true);
            }
            else
            {
                // The flag makes the feather-fall animation and its tip play only once. Later
                // passes jump straight to the fallen state and show the find zone.
                if(!GameState.Has(GS_25_ZOOM_GOOSE_FEATHER_FELL))
                {
                    GameState.Set(GS_25_ZOOM_GOOSE_FEATHER_FELL, true);
                    this.PlayAnimWithSound(m_animationFallFeather, "25/25_zoom_goose_fall_feather", false)
                        .onFinish += (finish) =>
                            {
                                m_zoneFindFeather.Show();
                                ShowTip("25_after_animation_falling_rack");
                            };
                }
                else
                {
                    this.m_zoneFindFeather.Show();
                    this.m_animationFallFeather.Show();
                    this.m_animationFallFeather.Rewind(true);
                }

                // Leaves the latch shown as already opened, because it was opened on an earlier
                // pass.
                this.m_animationOpenLatch.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        this.AddFindToolTask("25_quill", this.m_animationFallFeather.gameObject, this.m_zoneFindFeather);
        this.AddFindGemTask("25_gem", this.m_layerStone.gameObject, this.m_zoneFindGem);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // The zoom has nothing left to do only when both items from this view are held, so finding
        // just one leaves it active.
        if (Tools.Have("25_gem") && Tools.Have("25_quill"))
            this.DisableAt(ZoomScene.DisablingTime);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        this.ShowTip("25_zoom_goose_on_first_visit");
    }

    /// <summary>
    /// Schedules one play of anim, then reschedules itself from onFinish, so the loop runs for as
    /// long as the scene lives. isFirst stops the animation, registers it once in
    /// m_randomAnimations (a second registration only logs a warning) and waits animFirstWait.
    /// Later calls instead wait a random time between minInterval and maxInterval.
    /// </summary>
    private void PlayRandomGoose(bool isFirst, CompositionSequence anim, string sound, float soundWait, float animFirstWait, float maxInterval, float minInterval = 0f)
    {
        if (anim != null)
        {
            float t = animFirstWait;
            if (isFirst)
            {
                anim.Stop();

                if (!this.m_randomAnimations.Contains(anim))
                    this.m_randomAnimations.Add(anim);
                else
                    Debug.LogWarning("Animation " + anim.name + " alredy registered as random animation");
            }
            else
            {
                t = Randomizer.Float(minInterval, maxInterval);
            }

            AddTimer(t, test =>
            {
                if (sound != string.Empty)
                {
                    AudioItem ai = null;

                    // A nonzero soundWait delays the sound relative to the animation start. In
                    // either case the sound is cut after anim.duration so it cannot outlast the
                    // animation.
                    if (soundWait != 0f)
                    {
                        AddTimer(soundWait, soundWaitTime =>
                        {
                            ai = PlaySoundMultiShot(sound);

                            AddTimer(anim.duration, animDuration => { ai.Stop(); });
                        });
                    }
                    else
                    {
                        ai = PlaySoundMultiShot(sound);

                        AddTimer(anim.duration, animDuration => { ai.Stop(); });
                    }
                }

                // onFinish is assigned rather than added to, so each cycle replaces the handler
                // instead of stacking another reschedule.
                anim.onFinish = a =>
                {
                    if (sound != string.Empty)
                        this.StopSound(sound);

                    anim.Stop();
                    // Rewinding before rescheduling makes the next cycle start from the first
                    // frame.
                    anim.Rewind(false);

                    this.PlayRandomGoose(false, anim, sound, soundWait, animFirstWait, maxInterval, minInterval);
                };

                anim.ShowAndPlay();
            });
        }
    }
}
