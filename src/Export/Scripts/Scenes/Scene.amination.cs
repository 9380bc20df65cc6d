/*
 * Shakes the scene with one of three keyframe animations on its position, scale and rotation, and
 * can also play a dust overlay. A shake runs once, or repeats on a timer with a new random
 * interval of 4 to 10 seconds each time. Each shake adds a new Animator component to the scene's
 * GameObject. The dust overlay is built once, kept as a child named "DaShakeDustAnim", and
 * replayed on later shakes.
 */
using UnityEngine;
using System.Collections.Generic;
using Actions;

public partial class Scene : Screen
{
    #region Noices

    protected void MakeDaShake(bool showDust, bool randomRepeat)
    {
        if (randomRepeat)
        {
            // The dust choice is kept in a field because the repeating timer callback receives
            // only the timer.
            m_sholdMakeDustOnNextDaShake = showDust;

            // The last argument makes the timer repeat; each time it fires, RestartDaShake runs.
            AddTimer(Randomizer.Float(4, 10), RestartDaShake, true);
        }
        else
        {
            MakeDaShake(showDust);
        }
    }

    void RestartDaShake(Timer tt)
    {
        if (tt != null)
        {
            // A new interval is drawn every time the timer fires, so the gaps between shakes vary
            // within 4 to 10 seconds.
            tt.timeToFire = Randomizer.Float(4, 10);
        }

        MakeDaShake(m_sholdMakeDustOnNextDaShake);
    }

    bool m_sholdMakeDustOnNextDaShake = false;

    protected void MakeDaShake(bool showDust)
    {
        // Picks variant 1, 2 or 3.
        MakeDaShake(Randomizer.Select(new int[] { 1, 2, 3 }), showDust);
    }

    protected void MakeDaShake(int variant, bool showDust)
    {
        Animator a = null;
        // Variants 3 and 2 have their own animations; every other value, including 0 or a negative
        // number, plays variant 1.
        switch (variant)
        {
            case 3:
                {
                    a = MakeDaShakeDustAor3();
                }
                break;

            case 2:
                {
                    a = MakeDaShakeDustAor2();
                }
                break;

            default:
                {
                    a = MakeDaShakeDustAor1();
                }
                break;
        }
        // The component is added and played on every shake; none of the shake code removes it.
        a.Play();

        if (showDust)
        {
            // The dust composition is reused by its name; it is built and parented only on the
            // first dusty shake.
            CompositionSequence cs = GetObject<CompositionSequence>("DaShakeDustAnim", false);
            if (cs == null)
            {
                cs = MakeDaShakeDust();
                cs.name = "DaShakeDustAnim";
                cs.transform.parent = this.transform;
                cs.z = -550;
                // MakeDaShakeDust builds the composition as cyclic; this makes each shake play the
                // dust once.
                cs.cyclic = false;
            }
            cs.Play();
        }
    }

    Animator MakeDaShakeDustAor1()
    {
        // About 1.03 s. The position wanders up to a few units around its first key and returns to
        // it exactly in the last key. The scale peaks at 1.03 at 0.33 s, and the rotation runs
        // from 0.27 s to 0.93 s.
        Animator a = gameObject.AddComponent<Animator>();

        a.SetKey(Animator.Trace.Position, 0.0f, new Vector2(512.0f, 384.0f));
        a.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.22f, 383.79f));
        a.SetKey(Animator.Trace.Position, 0.07f, new Vector2(511.38f, 383.58f));
        a.SetKey(Animator.Trace.Position, 0.13f, new Vector2(512.15f, 384.26f));
        a.SetKey(Animator.Trace.Position, 0.17f, new Vector2(510.77f, 382.9f));
        a.SetKey(Animator.Trace.Position, 0.23f, new Vector2(513.55f, 383.58f));
        a.SetKey(Animator.Trace.Position, 0.27f, new Vector2(512.31f, 381.65f));
        a.SetKey(Animator.Trace.Position, 0.30f, new Vector2(511.07f, 383.12f));
        a.SetKey(Animator.Trace.Position, 0.33f, new Vector2(509.82f, 382.26f));
        a.SetKey(Animator.Trace.Position, 0.4f, new Vector2(512.62f, 383.94f));
        a.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.01f, 382.79f));
        a.SetKey(Animator.Trace.Position, 0.47f, new Vector2(513.27f, 381.65f));
        a.SetKey(Animator.Trace.Position, 0.53f, new Vector2(511.79f, 384.68f));
        a.SetKey(Animator.Trace.Position, 0.63f, new Vector2(514.26f, 382.26f));
        a.SetKey(Animator.Trace.Position, 0.67f, new Vector2(510.91f, 382.92f));
        a.SetKey(Animator.Trace.Position, 0.73f, new Vector2(513.16f, 384.26f));
        a.SetKey(Animator.Trace.Position, 0.80f, new Vector2(511.79f, 383.96f));
        a.SetKey(Animator.Trace.Position, 0.83f, new Vector2(511.93f, 383.81f));
        a.SetKey(Animator.Trace.Position, 0.90f, new Vector2(512.22f, 383.9f));
        a.SetKey(Animator.Trace.Position, 0.93f, new Vector2(512.11f, 383.94f));
        a.SetKey(Animator.Trace.Position, 0.97f, new Vector2(512.00f, 383.82f));
        a.SetKey(Animator.Trace.Position, 1.0f, new Vector2(512.22f, 383.7f));
        a.SetKey(Animator.Trace.Position, 1.03f, new Vector2(512.00f, 384.00f));

        a.SetKey(Animator.Trace.Scale, 0.0f, new Vector2(1.0f, 1.0f));
        a.SetKey(Animator.Trace.Scale, 0.07f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 0.33f, new Vector2(1.03f, 1.03f));
        a.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 0.73f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 1.03f, new Vector2(1.0f, 1.0f));

        a.SetKey(Animator.Trace.Rotation, 0.27f, 0);
        a.SetKey(Animator.Trace.Rotation, 0.37f, 0.636f);
        a.SetKey(Animator.Trace.Rotation, 0.50f, 0.500f);
        a.SetKey(Animator.Trace.Rotation, 0.63f, -0.136f);
        a.SetKey(Animator.Trace.Rotation, 0.93f, 0f);

        return a;
    }

    Animator MakeDaShakeDustAor2()
    {
        // About 1.47 s, with wider jumps than variant 1. The scale peaks at 1.02 at 0.62 s, and
        // the rotation runs from 0.38 s to 1.32 s.
        Animator a = gameObject.AddComponent<Animator>();


        a.SetKey(Animator.Trace.Position, 0.0f, new Vector2(512.0f, 384.0f));
        a.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.44f, 383.62f));
        a.SetKey(Animator.Trace.Position, 0.07f, new Vector2(512.88f, 383.92f));
        a.SetKey(Animator.Trace.Position, 0.1f, new Vector2(512.02f, 384.22f));
        a.SetKey(Animator.Trace.Position, 0.13f, new Vector2(511.16f, 383.96f));
        a.SetKey(Animator.Trace.Position, 0.17f, new Vector2(514.14f, 383.69f));
        a.SetKey(Animator.Trace.Position, 0.23f, new Vector2(512.5f, 383.17f));
        a.SetKey(Animator.Trace.Position, 0.30f, new Vector2(510.86f, 384.56f));
        a.SetKey(Animator.Trace.Position, 0.33f, new Vector2(510.04f, 383.8f));
        a.SetKey(Animator.Trace.Position, 0.37f, new Vector2(509.23f, 384.56f));
        a.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.79f, 383.44f));
        a.SetKey(Animator.Trace.Position, 0.50f, new Vector2(510.96f, 382.33f));   
        a.SetKey(Animator.Trace.Position, 0.53f, new Vector2(512.58f, 381.77f));
        a.SetKey(Animator.Trace.Position, 0.6f, new Vector2(515.81f, 384.34f));
        a.SetKey(Animator.Trace.Position, 0.63f, new Vector2(512.46f, 385.63f));
        a.SetKey(Animator.Trace.Position, 0.67f, new Vector2(513.7f, 384.58f));
        a.SetKey(Animator.Trace.Position, 0.7f, new Vector2(514.93f, 384.86f));
        a.SetKey(Animator.Trace.Position, 0.77f, new Vector2(509.54f, 381.71f));
        a.SetKey(Animator.Trace.Position, 0.8f, new Vector2(510.43f, 380.13f));
        a.SetKey(Animator.Trace.Position, 0.87f, new Vector2(512.2f, 385.46f));
        a.SetKey(Animator.Trace.Position, 0.90f, new Vector2(511.08f, 388.12f));
        a.SetKey(Animator.Trace.Position, 0.97f, new Vector2(514.14f, 384.92f));
        a.SetKey(Animator.Trace.Position, 1.03f, new Vector2(509.21f, 381.73f));
        a.SetKey(Animator.Trace.Position, 1.07f, new Vector2(510.45f, 382.13f));
        a.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.69f, 382.12f));
        a.SetKey(Animator.Trace.Position, 1.13f, new Vector2(510.8f, 384.11f));
        a.SetKey(Animator.Trace.Position, 1.17f, new Vector2(511.38f, 386.1f));
        a.SetKey(Animator.Trace.Position, 1.23f, new Vector2(512.53f, 382.65f));
        a.SetKey(Animator.Trace.Position, 1.30f, new Vector2(511.69f, 385.63f));   
        a.SetKey(Animator.Trace.Position, 1.37f, new Vector2(512.20f, 383.62f));
        a.SetKey(Animator.Trace.Position, 1.40f, new Vector2(511.94f, 384.22f));
        a.SetKey(Animator.Trace.Position, 1.43f, new Vector2(511.69f, 383.62f));
        a.SetKey(Animator.Trace.Position, 1.47f, new Vector2(512.00f, 384.00f));


        a.SetKey(Animator.Trace.Scale, 0.0f, new Vector2(1f, 1f));
        a.SetKey(Animator.Trace.Scale, 0.09f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 0.62f, new Vector2(1.02f, 1.02f));
        a.SetKey(Animator.Trace.Scale, 0.80f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.0F, 1.0f));

        a.SetKey(Animator.Trace.Rotation, 0.38f, 0);
        a.SetKey(Animator.Trace.Rotation, 0.57f, -0.136f);
        a.SetKey(Animator.Trace.Rotation, 0.71f, -0.018f);
        a.SetKey(Animator.Trace.Rotation, 0.95f, 0.071f);
        a.SetKey(Animator.Trace.Rotation, 1.32f, 0f);

        return a;
    }

    Animator MakeDaShakeDustAor3()
    {
        Animator a = gameObject.AddComponent<Animator>();

        // Space is reserved for the 33 position keys set below.
        a.Reserve(Animator.Trace.Position, 33);


        // Variant 3 lasts 2.0 s; it uses the position offsets of variant 2 with longer gaps
        // between keys, and ends on its starting point.
        a.SetKey(Animator.Trace.Position, 0.0f, new Vector2(512.0f, 384.0f));
        a.SetKey(Animator.Trace.Position, 0.05f, new Vector2(512.44f, 383.62f));
        a.SetKey(Animator.Trace.Position, 0.09f, new Vector2(512.88f, 383.92f));
        a.SetKey(Animator.Trace.Position, 0.14f, new Vector2(512.02f, 384.22f));
        a.SetKey(Animator.Trace.Position, 0.18f, new Vector2(511.16f, 383.96f));
        a.SetKey(Animator.Trace.Position, 0.23f, new Vector2(514.14f, 383.69f));
        a.SetKey(Animator.Trace.Position, 0.32f, new Vector2(512.5f, 383.17f));
        a.SetKey(Animator.Trace.Position, 0.41f, new Vector2(510.86f, 384.56f));
        a.SetKey(Animator.Trace.Position, 0.45f, new Vector2(510.04f, 383.8f));
        a.SetKey(Animator.Trace.Position, 0.5f, new Vector2(509.23f, 384.56f));
        a.SetKey(Animator.Trace.Position, 0.59f, new Vector2(514.79f, 383.44f));
        a.SetKey(Animator.Trace.Position, 0.68f, new Vector2(510.96f, 382.33f));   
        a.SetKey(Animator.Trace.Position, 0.73f, new Vector2(512.58f, 381.77f));
        a.SetKey(Animator.Trace.Position, 0.82f, new Vector2(515.81f, 384.34f));
        a.SetKey(Animator.Trace.Position, 0.86f, new Vector2(512.46f, 385.63f));
        a.SetKey(Animator.Trace.Position, 0.91f, new Vector2(513.7f, 384.58f));
        a.SetKey(Animator.Trace.Position, 0.95f, new Vector2(514.93f, 384.86f));
        a.SetKey(Animator.Trace.Position, 1.05f, new Vector2(509.54f, 381.71f));
        a.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.43f, 383.13f));
        a.SetKey(Animator.Trace.Position, 1.18f, new Vector2(512.2f, 385.46f));
        a.SetKey(Animator.Trace.Position, 1.23f, new Vector2(511.08f, 384.12f));
        a.SetKey(Animator.Trace.Position, 1.33f, new Vector2(514.14f, 383.92f));
        a.SetKey(Animator.Trace.Position, 1.41f, new Vector2(509.21f, 381.73f));
        a.SetKey(Animator.Trace.Position, 1.47f, new Vector2(510.45f, 384.13f));
        a.SetKey(Animator.Trace.Position, 1.5f, new Vector2(511.69f, 384.12f));
        a.SetKey(Animator.Trace.Position, 1.55f, new Vector2(510.8f, 384.11f));
        a.SetKey(Animator.Trace.Position, 1.59f, new Vector2(511.38f, 386.1f));
        a.SetKey(Animator.Trace.Position, 1.68f, new Vector2(512.53f, 382.65f));
        a.SetKey(Animator.Trace.Position, 1.77f, new Vector2(511.69f, 385.63f));   
        a.SetKey(Animator.Trace.Position, 1.86f, new Vector2(512.20f, 383.62f));
        a.SetKey(Animator.Trace.Position, 1.91f, new Vector2(511.94f, 384.22f));
        a.SetKey(Animator.Trace.Position, 1.95f, new Vector2(511.69f, 383.62f));
        a.SetKey(Animator.Trace.Position, 2.0f, new Vector2(512.00f, 384.00f));     

        a.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        a.SetKey(Animator.Trace.Scale, 0.13f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 0.53f, new Vector2(1f, 1f));
        a.SetKey(Animator.Trace.Scale, 0.84f, new Vector2(1.02f, 1.02f));
        a.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.01f, 1.01f));
        a.SetKey(Animator.Trace.Scale, 2f, new Vector2(1f, 1f));

        a.SetKey(Animator.Trace.Rotation, 0.52f, 0);
        a.SetKey(Animator.Trace.Rotation, 0.77f, -0.136f);
        a.SetKey(Animator.Trace.Rotation, 0.97f, 0.053f);
        a.SetKey(Animator.Trace.Rotation, 1.43f, -0.034f);
        a.SetKey(Animator.Trace.Rotation, 1.81f, 0f);

        return a;
    }

    static CompositionSequence MakeDaShakeDust()
    {
        // The composition is 1920 by 1080 and 2 s long. Each of its three debris elements plays 60
        // frames at 30 FPS, which also takes 2 s and matches the 0–2 s lifetime set on each
        // element.
        CompositionSequence comp = CompositionSequence.Create();
        comp.manualUpdate = false;

        float d1 = 2.0f;

        comp.duration = d1;
        comp.width = 1920;
        comp.height = 1080;
        comp.hotSpot = comp.pos / 2;
        comp.cyclic = true;

        CompositionElement el = null;
        Animator a = null;
        float curZ = -1;
        Dictionary<string, string> outer = new Dictionary<string, string>();

        // 91-50
        el = CompositionElement.Create("texture/common/derbis_anim");
        el.name = "derbis1_00_59_3";
        el.transform.parent = comp.transform;
        el.z = curZ;
        // Each element takes a depth band one deeper than the number of CompositionElements
        // GetObjects finds in it; if that count is 0, the three elements get z -1, -2 and -3.
        curZ -= el.GetObjects<CompositionElement>(true).Count + 1;
        el.framesCount = 60;
        el.autoPlayType = ChangeType.StartToEnd;
        el.FPS = 30;
        el.width = 170;
        el.height = 400;
        el.hotSpot = new Vector2(85, 200);
        el.Resize();
        el.pos = new Vector2(827, 386);
        el.scale = new Vector2(2.12f, 1.94f);
        el.opacity = 0.46f;
        a = el.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0.0f, 2.0f);
        a.Play();

        // 93-50
        el = CompositionElement.Create("texture/common/derbis_anim");
        el.name = "derbis1_00_59_2";
        el.transform.parent = comp.transform;
        el.z = curZ;
        curZ -= el.GetObjects<CompositionElement>(true).Count + 1;
        el.framesCount = 60;
        el.autoPlayType = ChangeType.StartToEnd;
        el.FPS = 30;
        el.width = 170;
        el.height = 400;
        el.hotSpot = new Vector2(85, 200);
        el.Resize();
        el.pos = new Vector2(143, 398);
        // A negative x scale mirrors this debris element horizontally.
        el.scale = new Vector2(-1.07f, 2.02f);
        el.opacity = 0.46f;
        a = el.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0.0f, 2.0f);
        a.Play();

        // 95-50
        el = CompositionElement.Create("texture/common/derbis_anim");
        el.name = "derbis1_00_59_1";
        el.transform.parent = comp.transform;
        el.z = curZ;
        curZ -= el.GetObjects<CompositionElement>(true).Count + 1;
        el.framesCount = 60;
        el.autoPlayType = ChangeType.StartToEnd;
        el.FPS = 30;
        el.width = 170;
        el.height = 400;
        el.hotSpot = new Vector2(85, 200);
        el.Resize();
        el.pos = new Vector2(985, 367);
        el.scale = new Vector2(0.94f, 2.02f);
        el.opacity = 0.46f;
        a = el.gameObject.GetComponent<Animator>();
        a.SetLifeTime(0.0f, 2.0f);
        a.Play();

        // The dictionary passed in is empty.
        comp.ResolveParentInfo(outer);
        comp.Play();

        return comp;
    }
    #endregion Noices

}
