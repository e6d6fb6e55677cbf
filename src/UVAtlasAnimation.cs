/*
 * Animates a sprite sheet by scaling the material's main texture to one cell and shifting its
 * offset cell by cell, either on a timer or whenever NextFrame is called. The material comes from
 * targetLine if it is set, otherwise from this object's Renderer. The first NextFrame either picks
 * a random cell or starts at the top-left cell.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class UVAtlasAnimation : MonoBehaviour  {
	
	public int HorizontalFrames = 1;
	
	public int VerticalFrames = 1;
	
	public bool AutoAnimate = false;
	
	public bool RandomizeOnStart = true;
	
	public float FrameDelay = 0.1f;

	public bool ResetTextureTiling = true;

	public bool RandomizeFrames = false;

	public LineRenderer targetLine;
	
	private Material _material;

	private Vector2 _tiling = Vector2.one;
	private Vector2 _offset = Vector2.zero;
	
	private int _currentHorizontalFrame = 0;
	private int _currentVerticalFrame = 0;
	private float _frameDelay = 0.0f;
	private bool _initialized = false;
		
	private void Start()
	{
		if (targetLine != null)
		{
			_material = targetLine.material;
		}
		else
		{
			var mr = GetComponent<Renderer>();
			if (mr == null)
			{
				return;
			}

			_material = mr.material;
		}
		_currentHorizontalFrame = 0;
		_currentVerticalFrame = 0;
		// For a 4×2 atlas, tiling is (0.25, 0.5), so cell (1, 1) gets offset (0.25, 0.5).
		_tiling = new Vector2(1.0f / HorizontalFrames, 1.0f / VerticalFrames);
		if (ResetTextureTiling)
		{
			_material.mainTextureScale = _tiling;
		}
		
		if (AutoAnimate || RandomizeOnStart)
		{
			NextFrame();
		}
	}
	
	private void Update()
	{
		if (!AutoAnimate)
		{
			return;	
		}
		
		_frameDelay += Time.deltaTime;
		if (_frameDelay > FrameDelay)
		{
			_frameDelay = 0;
			NextFrame();
		}
	}

	public void NextFrame()
	{
		if (RandomizeFrames || (RandomizeOnStart && !_initialized))
		{
			_initialized = true;
			_currentHorizontalFrame = Mathf.FloorToInt(Random.Range(0.0f, HorizontalFrames));
			_currentVerticalFrame = Mathf.FloorToInt(Random.Range(0.0f, VerticalFrames));
		}
		else if(!_initialized)
		{
			_initialized = true;
			_currentHorizontalFrame = 0;
			// Texture offset y counts up from the bottom, so the top row is the last vertical
			// index.
			_currentVerticalFrame = VerticalFrames - 1;
		}
		else
		{
			_currentHorizontalFrame++;
			if (_currentHorizontalFrame >= HorizontalFrames)
			{
				_currentHorizontalFrame = 0;
				// Rows are stepped downward, wrapping from the bottom row back to the top.
				_currentVerticalFrame--;
				if (_currentVerticalFrame < 0)
				{
					_currentVerticalFrame = VerticalFrames - 1;
				}
			}
		}
		_offset.x = _tiling.x * _currentHorizontalFrame;
		_offset.y = _tiling.y * _currentVerticalFrame;
		_material.mainTextureOffset = _offset;
	}
}
