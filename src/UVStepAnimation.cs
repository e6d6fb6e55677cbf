/*
 * Plays a sprite-sheet animation by stepping the material's texture offset through a grid of
 * horizontalCoun by verticalCount frames, one frame every timeStep seconds. Play starts at frame 0
 * or at a random frame, and Update advances forward or backward with wrap-around. A non-looping
 * run stops when it comes back to its start frame.
 */
using UnityEngine;

public class UVStepAnimation : MonoBehaviour {

	public int horizontalCoun = 4;
	public int verticalCount = 4;
	public int FrameCount = 16;
	public float timeStep = 0.1f;
	public bool autoStart = true;
	public bool loop = true;
    public bool reverceMode = false;
    public bool randomStartFrame = false;

	private float _horizontalSize = 0.25f;
	private float _verticalSize = 0.25f;
	private int _currentFrame = 0;	
    private int _startFrame = 0;
	private float _nextTime;
	private bool isPlaying;

	void Start()
	{
		// Tile sizes are computed once here, so later changes to the counts do not affect them. A
		// 4x4 sheet gives 0.25 on each axis.
		_horizontalSize = 1f / horizontalCoun;
		_verticalSize = 1f / verticalCount;

		if(autoStart)
		{
			Play();
		}
	}

	public void Play()
	{		
        _currentFrame = _startFrame = 0;

        if (randomStartFrame)
        {
            _currentFrame = _startFrame = Random.Range(0, FrameCount);
        }

		SetFrame(_currentFrame);
		_nextTime = Time.time + timeStep;
		isPlaying = true;
	}

	public void StopAndSelectStartFrame()
	{
        SetFrame(0);
		isPlaying = false;
	}

	void Update () {
		if(!isPlaying)
		{
			return;
		}

		if(Time.time > _nextTime)
		{
            if (reverceMode)
            {
                // Adding FrameCount keeps the result non-negative: stepping back from frame 0 with
                // 16 frames gives 15.
                _currentFrame = (_currentFrame - 1 + FrameCount) % FrameCount;
            }
            else
            {
                _currentFrame = (_currentFrame + 1) % FrameCount;
            }
            
			// When a non-looping run ends, the start frame is not shown again.
			if(!loop && _currentFrame == _startFrame)
			{
				isPlaying = false;
				return;
			}
			SetFrame(_currentFrame);
			_nextTime = Time.time + timeStep;
		}
	}

	private void SetFrame(int frame)
	{
		float horizontalOffset = _horizontalSize * (frame % horizontalCoun);
		// Example with 4 columns: frame 6 is column 2, row 1, which gives offset (0.5, -0.25).
		// Rows move down through a negative y offset.
		float verticalOffset = _verticalSize * (Mathf.Floor(frame / horizontalCoun));
		Vector2 uvOffset = new Vector2(horizontalOffset, -verticalOffset);
		GetComponent<Renderer>().material.mainTextureOffset = uvOffset;
	}
}
