/*
 * Advances a frame index at a fixed rate between startFrame and endFrame in one of several
 * ChangeType modes. The caller keeps the frame and passes it back into DoUpdate on each update.
 * Play sets the direction and the first frame period, Stop halts stepping, and onFinish fires when
 * a one-way or PingPong run ends.
 */
using System;
using UnityEngine;

public class FrameChanger
{
	private bool m_playing = false;
	private float m_fps = 0;
	private int m_startFrame = 0;
	private int m_endFrame = 0;
	private float m_frameTime = 0;
	private ChangeType m_mode = ChangeType.None;
	private int m_direction = 1;
	private bool m_playingBackwards = false;

	public Action onFinish;

	public int DoUpdate(int curFrame, float timeDelta) {
		int frame = curFrame;
		// Nothing moves until Play has been called, fps is set and the mode is something other
		// than None.
		if (!m_playing || m_fps == 0 || m_mode == ChangeType.None) return frame;
		// A negative delta plays in reverse. The direction flips once when reversing starts and
		// flips back once time runs forward again.
		if (timeDelta < 0) {
			timeDelta = -timeDelta;
			if (!m_playingBackwards) {
				m_playingBackwards = true;
				m_direction *= -1;
			}
		} else if (m_playingBackwards) {
			m_playingBackwards = false;
			m_direction *= -1;
		}
		m_frameTime -= timeDelta;
		// Each elapsed frame period steps one frame, so a large delta steps several. Example: fps
		// 10 right after Play leaves 0.1; a delta of 0.25 gives -0.15, then -0.05, then 0.05, so
		// two frames.
		while (m_frameTime <= 0) {
			m_frameTime += 1f / m_fps;
			int iframe = frame + m_direction;
			// Past endFrame going forward, both PingPong modes turn back, StartToEnd stops on
			// endFrame, and other modes wrap to startFrame.
			if (m_direction == 1 && iframe > m_endFrame) {
				if (m_mode == ChangeType.PingPong || m_mode == ChangeType.PingPongCycled) {
					m_direction = -m_direction;
				} else if (m_mode == ChangeType.StartToEnd) {
					Stop();
					OnFinish();
					break;
				} else {
					// The continue skips the step below, so the wrap itself uses one frame period
					// and lands exactly on startFrame.
					frame = m_startFrame;
					continue;
				}
			} else if (m_direction == -1 && iframe < m_startFrame) {
				if (m_mode == ChangeType.PingPongCycled) {
					m_direction = -m_direction;
				} else if (m_mode == ChangeType.PingPong || m_mode == ChangeType.EndToStart) {
					Stop();
					OnFinish();
					break;
				} else {
					frame = endFrame;
					continue;
				}
			}
			frame += m_direction;
		}
		return frame;
	}

	public int startFrame {
		get {
			return m_startFrame;
		}
		set {
			m_startFrame = value;
		}
	}

	public int endFrame {
		get {
			return m_endFrame;
		}
		set {
			m_endFrame = value;
		}
	}

	public float fps {
		get {
			return m_fps;
		}
		set {
			m_fps = value;
		}
	}
	
	public ChangeType mode {
		get {
			return m_mode;
		}
		set {
			m_mode = value;
		}
	}

	public void Play() {
		m_playing = true;
		// Restarts the countdown at one full period. With fps 0 this is infinite, but DoUpdate
		// returns early in that case anyway.
		m_frameTime = 1f / m_fps;
		switch (m_mode) {
		case ChangeType.EndToStart:
		case ChangeType.EndToStartCycled:
			m_direction = -1;
			break;
		default:
			m_direction = 1;
			break;
		}
	}
	
	public void Stop() {
		m_playing = false;
	}

	private void OnFinish() {
		if (onFinish != null) onFinish();
	}
	
	public void RewindExtraTime(float extraTime) {
		// Resets the countdown to one full frame period.
		m_frameTime = 1f / fps;
	}
}
