/*
 * Keeps timed subtitles ordered by id and plays them against a running clock, firing show and hide
 * callbacks as the clock passes each start and end. Subtitles come from SRT-style text bytes or
 * XML nodes through Load, or one at a time through Add, and Save writes them back in the text
 * layout. After loading, Prepare must run to rewind the enumerator and queue the first subtitle;
 * Update then advances the clock and walks that enumerator in id order. The enumerator, the
 * current and next subtitle and the clock are the state these calls share.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class MovieSubtitles
{
    /// <summary>
    /// One cue, where an id or time of -1 marks a value that was never set.
    /// </summary>
    public class Subtitle
    {
        public int id = -1;
        public float startTime = -1.0f;
        public float endTime = -1.0f;
        public string text = String.Empty;
        public string audio = String.Empty;

        public Subtitle() { }

        public Subtitle(int _id, float _startTime, float _endTime, string _text)
        {
            id = _id;
            startTime = _startTime;
            endTime = _endTime;
            text = _text;
        }
    }
	
	/// <summary>
	/// SortedDictionary's enumerator is a struct held in a mutable field, so each MoveNext advances
	/// this stored copy. Changing m_subtitles after GetEnumerator makes its next MoveNext throw
	/// InvalidOperationException, which is why Load and Prepare take a fresh one.
	/// </summary>
	SortedDictionary<int, Subtitle>.Enumerator m_subtitlesEnumerator;
	SortedDictionary<int, Subtitle> m_subtitles = new SortedDictionary<int, Subtitle>();
	Subtitle m_currentSubtitle = null;
	Subtitle m_nextSubtitle = null;
	
	float m_currentTime = 0;
	
	Action<Subtitle> m_onSubtitleShow;
	Action<Subtitle> m_onSubtitleHide;
	public Action<Subtitle> onSubtitleShow { get { return m_onSubtitleShow; } set { m_onSubtitleShow = value; } }
	public Action<Subtitle> onSubtitleHide { get { return m_onSubtitleHide; } set { m_onSubtitleHide = value; } }
	
	/// <summary>
	/// Hides the current subtitle once the clock reaches its end, then makes the queued subtitle
	/// current once its start is reached and fetches the one after it. At most one subtitle is
	/// shown per call, so a timeDelta that passes several start times catches up over later calls.
	/// Example: next starts at 2.0 and the clock is 1.9, so Update(0.2) makes it 2.1 and shows it.
	/// </summary>
	public void Update(float timeDelta)
	{
		m_currentTime += timeDelta;

		if (m_currentSubtitle != null)
		{
            if (m_currentTime >= m_currentSubtitle.endTime)
            {
                if (m_onSubtitleHide != null)
                {
                    m_onSubtitleHide(m_currentSubtitle);
                }
                m_currentSubtitle = null;
            }
        }
        
		if (m_nextSubtitle != null)
		{			
			if (m_currentTime >= m_nextSubtitle.startTime)
			{
				m_currentSubtitle = m_nextSubtitle;
				m_nextSubtitle = m_subtitlesEnumerator.MoveNext () ? m_subtitlesEnumerator.Current.Value : null;
				
				if (m_onSubtitleShow != null)
				{
					m_onSubtitleShow(m_currentSubtitle);
				}
			}
		}
	}
	
	/// <summary>
	/// Shares the enumerator with Update, so each call consumes an entry that Update will then not
	/// queue.
	/// </summary>
	public Subtitle MoveNext()
	{
	    return m_subtitlesEnumerator.MoveNext () ? m_subtitlesEnumerator.Current.Value : null;	
	}
	
	public void Clear()
	{
		m_subtitles.Clear ();
		m_subtitlesEnumerator.Dispose ();
	}
	
	/// <summary>
	/// Keyed by id: a duplicate id throws ArgumentException, and adding after Load or Prepare
	/// invalidates the enumerator until Prepare runs again.
	/// </summary>
	public void Add(Subtitle subtitle)
	{
		m_subtitles.Add (subtitle.id, subtitle);	
	}
	
	/// <summary>
	/// Takes a new enumerator from the start and queues the lowest id as next; with no subtitles
	/// nothing is queued and Update shows nothing.
	/// </summary>
	public void Prepare()
	{
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		m_currentSubtitle = null;
		m_nextSubtitle = null;
		
		if (m_subtitlesEnumerator.MoveNext())
        {
            m_nextSubtitle = m_subtitlesEnumerator.Current.Value;
		}
	}
	
	/// <summary>
	/// Reads fixed character positions of a line such as 00:01:02,345 --&gt; 00:01:05,000: hours at
	/// 0, minutes at 3, seconds at 6, milliseconds at 9, and the end time from 17. Example: start =
	/// 0*3600 + 1*60 + 2 + 345/1000 = 62.345. A shorter line throws ArgumentOutOfRangeException and
	/// non-digits throw FormatException.
	/// </summary>
	void ParseTime (string time, out float start, out float end) 
	{
		start = -1.0f;
		end = -1.0f;
		int h1 = int.Parse(time.Substring(0, 2));
		int m1 = int.Parse(time.Substring(3, 2));
		int s1 = int.Parse(time.Substring(6, 2));
		int mi1 = int.Parse(time.Substring(9, 3));
		
		start = h1 * 3600 + m1 * 60 + s1 + mi1 / 1000.0f;
		
		int h2 = int.Parse(time.Substring(17, 2));
		int m2 = int.Parse(time.Substring(20, 2));
		int s2 = int.Parse(time.Substring(23, 2));
		int mi2 = int.Parse(time.Substring(26, 3));

		end = h2 * 3600 + m2 * 60 + s2 + mi2 / 1000.0f;
	}
	
	/// <summary>
	/// Parses blocks made of an id line, a time line and text lines ended by a blank line, joining
	/// text lines with newlines. Null or empty data leaves an empty set and returns false.
	/// </summary>
	public bool Load(byte[] subtitlesData)
	{
		Clear ();
		if (subtitlesData == null || subtitlesData.Length < 1)
		{
			m_subtitlesEnumerator = m_subtitles.GetEnumerator();
			return false;
		}
		
		using (System.IO.StreamReader reader = new System.IO.StreamReader(new System.IO.MemoryStream(subtitlesData)))
		{
			string line = String.Empty;
			bool isId = true;
			
			Subtitle subtitle = null;
			while ((line = reader.ReadLine()) != null)
			{
				// Blank lines met while waiting for an id fall to the else branch and only keep
				// isId set.
				if (isId && line.Length > 0)
				{
					int currentId = int.Parse(line);
					isId = false;
					subtitle = new Subtitle();
					line = reader.ReadLine();
					// If the data ends right after the id, the entry is still added under that id
					// but keeps its -1 id and times.
					if (line != null)
					{
						ParseTime(line, out subtitle.startTime, out subtitle.endTime);
						subtitle.id = currentId;
					}
					m_subtitles.Add(currentId, subtitle);
				}
				else
				{
					if (line == String.Empty || line.Length == 0)
					{
						isId = true;
					}
					else 
					{
                        Subtitle currentSubtitle = subtitle;
                        if (currentSubtitle.text.Length > 0)
						{
                            currentSubtitle.text += "\n";
						}
                        currentSubtitle.text += line;
						
					}
				}
			}
		}
		// The dictionary changed, so a fresh enumerator is needed; Prepare still has to run to
		// queue the first subtitle.
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		return true;
	}

	
    /// <summary>
    /// Reads the id, timeStart, timeEnd and text attributes of each child Subtitle element; times
    /// use the invariant culture, so a dot is the decimal separator. A missing attribute makes
    /// GetNamedItem return null and the read throw NullReferenceException.
    /// </summary>
    public bool Load(XmlNode subtitlesNode)
    {
		Clear ();
        if (subtitlesNode == null)
        {
            return false;
        }
        XmlNodeList subtitleList = subtitlesNode.SelectNodes("Subtitle");
        for (int index = 0; index < subtitleList.Count; ++index)
        {
            XmlNode subtitleNode = subtitleList[index];
            Subtitle subtitle = new Subtitle();
            subtitle.id = int.Parse(subtitleNode.Attributes.GetNamedItem("id").Value);
            subtitle.startTime = float.Parse(subtitleNode.Attributes.GetNamedItem("timeStart").Value, System.Globalization.CultureInfo.InvariantCulture);
            subtitle.endTime = float.Parse(subtitleNode.Attributes.GetNamedItem("timeEnd").Value, System.Globalization.CultureInfo.InvariantCulture);
            subtitle.text = subtitleNode.Attributes.GetNamedItem("text").Value;
            m_subtitles.Add(subtitle.id, subtitle);
        }
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
        return true;
    }
	
	/// <summary>
	/// Writes seconds as hh:mm:ss,mmm. Example: 3725.5 gives m = 62, h = 1, s = floor(3725.5 -
	/// 3720) = 5, mi = 500, printed 01:02:05,500.
	/// </summary>
	public static void WriteTime(System.IO.StreamWriter writer, float time)
	{
		int m = (int)System.Math.Floor(time / 60);
		int h = m / 60;
		int s = (int)System.Math.Floor(time - m * 60);
		int mi = (int)System.Math.Round((time - m * 60 - s) * 1000);
		writer.Write ("{0:d2}:{1:d2}:{2:d2},{3:d3}", h, m % 60, s, mi);
	}
	
    /// <summary>
    /// Overwrites fileName with UTF-8 text in the block layout Load(byte[]) reads, in id order.
    /// </summary>
    public void Save(string fileName)
    {
        System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8);
        foreach (KeyValuePair<int, Subtitle> pair in m_subtitles)
        {
            writer.WriteLine(pair.Value.id);
            WriteTime(writer, pair.Value.startTime);			
			writer.Write(" --> ");
			WriteTime(writer, pair.Value.endTime);
			writer.WriteLine(string.Empty);
			writer.WriteLine(pair.Value.text);
			writer.WriteLine(string.Empty);
        }
        writer.Flush();
        writer.Close();
    }

    /// <summary>
    /// False once the enumerator is exhausted, or before Prepare has queued a first subtitle.
    /// </summary>
    public bool IsNextSubtitleExist()
    {
        return m_nextSubtitle != null;
    }
}
