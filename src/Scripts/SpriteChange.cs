/*
 * Flip-book animation for a UI Image. Each Update adds elapsed time and, at FPS steps per second
 * while isPlaying, moves mCurrFrame up when forward is set and down otherwise. At either end it
 * wraps when loop is set and stops otherwise. Play starts it running backward. With autoPlay off,
 * Start still sets isPlaying but keeps the inspector direction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteChange : MonoBehaviour
{
    public List<Sprite> m_clips;

    public int mCurrFrame;
    public float FPS = 2f;
    float mDelta;
    public Animator manim;
    public Image sprite;

    public bool isPlaying;
    public bool forward;
    public bool autoPlay;

    public bool loop;
    public int FrameCount
    {
        get { return m_clips.Count; }
    }

    void SetSprite(int index)
    {

        GetComponent<Image>().sprite = m_clips[index];

    }

    // Use this for initialization
    void Start()
    {
        if (autoPlay)
        {
            Play();
        }
        else
        {
            isPlaying = true;
        }
    }

    public void Play()
    {
        isPlaying = true;
        forward = false;
    }

    void ChangeSprite()
    {
        if (!isPlaying || FrameCount == 0)
        {
            return;
        }

        mDelta += Time.deltaTime;
        // For example, FPS 2 steps once 0.5 s has passed. Resetting to 0 drops any excess time, so
        // slow frames never catch up. FPS 0 makes the threshold infinite and freezes the
        // animation.
        if (mDelta > 1 / FPS)
        {
            mDelta = 0;
            if (forward)
            {
                mCurrFrame++;
            }
            else
            {
                mCurrFrame--;
            }
            // With 4 frames, stepping forward from 3 gives 4. With loop it wraps to 0; without
            // loop playback stops at 4 unshown, so a later Play steps back to 3.
            if (mCurrFrame >= FrameCount)
            {
                if (loop)
                {
                    mCurrFrame = 0;
                }
                else
                {
                    isPlaying = false;
                    return;
                }
            }
            else if (mCurrFrame < 0)
            {
                if (loop)
                {
                    mCurrFrame = FrameCount - 1;
                }
                else
                {
                    isPlaying = false;
                    return;
                }
            }
            SetSprite(mCurrFrame);
        }
    }

    public void Pause()
    {
        isPlaying = false;
    }

    // Update is called once per frame
    void Update()
    {
        ChangeSprite();
    }
}
