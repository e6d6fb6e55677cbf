/*
 * Plays a sprite-sheet animation on a RawImage by moving its uvRect across a grid of equally sized
 * cells. Frames advance once per timeStep of unscaled time, so the animation keeps running while
 * Time.timeScale is zero. Start sizes the uvRect to one cell, Play picks the start frame and arms
 * the timer, and Update steps forward or backward with wraparound. A non-looping run stops when
 * the frame index comes back round to its start frame, and it can deactivate the GameObject at
 * that point.
 */
namespace UI.UGUI.HUD {
	using JetBrains.Annotations;
	using UnityEngine;
	using UnityEngine.UI;
	public class UIRawImageAnimation : MonoBehaviour {
		[SerializeField] private int horizontalCount = 4;

		[SerializeField] private int verticalCount = 4;

		[SerializeField] private int frameCount = 16;

		[SerializeField] private float timeStep = 0.1f;

		[SerializeField] private bool isAutoStart = true;

		[SerializeField] private bool isLoop = true;

		[SerializeField] private bool isReverceMode;

		[SerializeField] private bool isRandomStartFrame;

		[SerializeField] private bool isDisableOnEnd;

		[UsedImplicitly]
		private void Awake() {
			this.rawImage = this.GetComponent<RawImage>();
		}

		[UsedImplicitly]
		private void OnEnable() {
			this.Play();
		}

		[UsedImplicitly]
		private void Start() {
			this.horizontalSize = 1f / this.horizontalCount;
			this.verticalSize = 1f / this.verticalCount;

			var rect = this.rawImage.uvRect;
			rect.width = this.horizontalSize;
			rect.height = this.verticalSize;
			this.rawImage.uvRect = rect;

			if (this.isAutoStart)
				this.Play();
		}

		[UsedImplicitly]
		private void Update() {
			if (!this.isPlaying)
				return;

			if (Time.unscaledTime > this.nextTime) {
				if (this.isReverceMode) {
					// Adding frameCount before the modulo keeps the result non-negative: with 16
					// frames, stepping back from frame 0 gives (0 - 1 + 16) % 16 = 15.
					this.currentFrame =
						(this.currentFrame - 1 + this.frameCount) % this.frameCount;
				} else {
					this.currentFrame = (this.currentFrame + 1) % this.frameCount;
				}

				// The stop check runs before SetFrame, so the start frame is not drawn a second
				// time. With 16 frames starting at 0, frames 0..15 are shown, and the run stops on
				// the step that would return to 0.
				if (!this.isLoop && this.currentFrame == this.startFrame) {
					this.isPlaying = false;

					if (this.isDisableOnEnd)
						this.EnableRenderer(false);

					return;
				}

				this.SetFrame(this.currentFrame);

				this.nextTime = Time.unscaledTime + this.timeStep;
			}
		}

		public void Play() {
			this.EnableRenderer(true);
			this.currentFrame = this.startFrame = 0;

			if (this.isRandomStartFrame) {
				// The int overload of Random.Range excludes the upper bound, so the start frame
				// falls in 0..frameCount-1.
				this.currentFrame = this.startFrame =
					Random.Range(0, this.frameCount);
			}

			this.SetFrame(this.currentFrame);
			this.nextTime = Time.unscaledTime + this.timeStep;
			this.isPlaying = true;
		}

		private void EnableRenderer(bool value) {
			this.gameObject.SetActive(value);
		}

		private void SetFrame(int frame) {
			// The column is the frame modulo horizontalCount and the row is the integer quotient.
			// In a 4x4 grid, frame 6 gives x = 0.25*2 = 0.5 and y = 0.25*1 = 0.25, which is
			// applied as -0.25 so that rows advance downward in UV space.
			var x = this.horizontalSize * (frame % this.horizontalCount);
			var y = this.verticalSize *
			        Mathf.Floor(frame / this.horizontalCount);

			var offset = new Vector2(x, -y);

			var rect = this.rawImage.uvRect;
			rect.x = offset.x;
			rect.y = offset.y;
			this.rawImage.uvRect = rect;
		}

		private RawImage rawImage;
		private int currentFrame;
		private int startFrame;
		private float nextTime;
		/// <summary>
		/// These defaults match a 4x4 grid. They are the values in effect for the Play that
		/// OnEnable triggers on first enable, because OnEnable runs before Start recomputes them
		/// from the counts.
		/// </summary>
		private float horizontalSize = 0.25f;
		private float verticalSize = 0.25f;
		private bool isPlaying;
	}
}
