/*
 * Holds a movie back until every audio item reports its clip ready, then starts the movie and all
 * the audio together and removes itself. While waiting, any ready item that has already begun
 * playing is paused so it cannot run ahead of the movie.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSynchronizer : MonoBehaviourEx
{
    protected List<AudioItem> m_audioList; 
    protected Movie m_movie;

    public override void DoUpdate (float timeDelta)
    {
        base.DoUpdate (timeDelta);
        // Nothing happens until a movie and at least one audio item are set.
        if (m_audioList == null || m_audioList.Count == 0 || m_movie == null)
        {
            return;
        }

        bool allClipsAreReady = true;
        foreach (AudioItem audioItem in m_audioList)
        {
            if (!audioItem.IsClipReady)
            {
                allClipsAreReady = false;
            }
        }

        if (allClipsAreReady)
        {
            m_movie.Play();
            foreach (AudioItem audioItem in m_audioList)
            {
                audioItem.Play ();
            }
            // Destroying this component leaves its GameObject, the movie and the audio running.
            GameObject.Destroy (this);
        }
        else
        {
            foreach (AudioItem audioItem in m_audioList)
            {
                if (audioItem.IsClipReady && audioItem.IsPlaying)
                {
                    audioItem.Pause();
                }
            }
        }
    }
}
