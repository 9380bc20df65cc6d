/*
 * Shows start-up logos. Two publisher values get one fixed texture each. Any other value reads
 * logo images listed in splash.ini into a queue. Each Finish call shows the next queued logo and
 * restarts the display timer, and it hands off to the base class only when the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Screens;
using VELDATIX.Utils;

/// <summary>
/// Лого-экран на старте
/// </summary>
public class PublisherLogoScreen : LogoScreen
{
	[SerializeField]
	private
		Texture m_cyderixLogo;
	[SerializeField]
	private
		Texture m_1CLogo;
    private Queue<Texture> m_logoTextures = new Queue<Texture>();

	public override void Start ()
	{
		base.Start ();
		switch (App.PUBLISHER)
		{
		case App.Publisher.CYDERIX:
			m_logo.texture = m_cyderixLogo;
			break;
		case App.Publisher.C1:
			m_logo.texture = m_1CLogo;
			break;
        default:
            if (!PrepareLogoInfo())
            {
                Finish();
            }
            else
            {
                m_logo.texture = m_logoTextures.Dequeue ();
            }
			break;
		}
	}

    protected override void Finish(MouseResponder mrsp = null)
    {
        if (m_finishing)
        {
            return;
        }
        // Resets an existing timer to the full duration, or creates one if none has started yet.
        if (m_logoTextures.Count > 0) {
            m_logo.texture = m_logoTextures.Dequeue ();
            if (m_endTimer == null)
            {
                InitTimer();
            }
            else
            {
                m_endTimer.timeToFire = m_duration;
            }
        }
        else
        {
            base.Finish(mrsp);
        }
    }
    private bool PrepareLogoInfo()
    {
        string buildType = "build";
        if (App.SURVEY)
        {
            buildType += "_survey";
        }
        // In the editor the folder is a build directory under the working directory, with
        // "_survey" and "_CE" added when those flags are set; in a build it is the folder above
        // the data path.
        string assetsFolder = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), buildType + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/..";
        string splashFile = assetsFolder + "/splash.ini";

        if (File.Exists(splashFile))
        {
            var result = false;
            var splashINI = new StringTable();
            try
            {
                splashINI.Load(splashFile);
            }
            catch (Exception ex)
            {
                Debug.LogError ("error parsing splash.ini");
                Debug.LogError (ex);
            }

            var logoFilesPath = string.Empty;
            logoFilesPath = Application.dataPath + "/extra_data/screenbranding/";

            foreach (var key in splashINI.keys)
            {
                // Only keys that begin with "logo" are read, and files are taken from the
                // screenbranding folder.
                if (key.IndexOf("logo") == 0)
                {
                    var logoFile = splashINI [key];
                    var logoPath = Path.Combine(logoFilesPath, logoFile);
                    if (File.Exists(logoPath))
                    {
                        // LoadImage replaces the screen-sized placeholder with the image's own
                        // size and content.
                        var tex = new Texture2D(App.ScreenWidth, App.ScreenHeight);
                        FileStream stream = File.Open(logoPath, FileMode.Open);
                        BinaryReader reader = new BinaryReader(stream);
                        tex.LoadImage(reader.ReadBytes((int)stream.Length));
                        m_logoTextures.Enqueue(tex);
                        reader.Close();
                        stream.Close();
                    }
                }
            }
            return result;
        }
        return false;
    }
}
