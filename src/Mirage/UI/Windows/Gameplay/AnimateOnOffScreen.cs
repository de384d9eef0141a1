/*
 * Slides a RectTransform between its authored position and a position one width off to the left or
 * right. On window initialization it records the current anchored position as on-screen and
 * derives the off-screen one. It then snaps to the configured start without tweening. The public
 * methods afterwards tween with DOTween or snap.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class AnimateOnOffScreen : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField] private Position startPosition;
		[SerializeField] private Direction screenDirection;

		private RectTransform rectTransform;
		private Vector2 onScreenPosition;
		private Vector2 offScreenPosition;
		[SerializeField] private float tweenTime = 0.3f;

		private enum Position
		{
			OffScreen,
			OnScreen
		}

		private enum Direction
		{
			Left,
			Right,
		}

		private void SetupTargetPositions()
		{
			// The on-screen position is taken from the layout at initialization, so it must run
			// before anything moves the rect.
			onScreenPosition = rectTransform.anchoredPosition;
			offScreenPosition = rectTransform.anchoredPosition;

			switch (screenDirection)
			{
				case Direction.Left:
					// Example: anchored x 50 and width 300 give an off-screen x of -250.
					offScreenPosition.x -= rectTransform.rect.width;
					break;
				case Direction.Right:
					offScreenPosition.x += rectTransform.rect.width;
					break;
				// Unlisted enum values fall back to sliding left and log an error.
				default:
					offScreenPosition.x -= rectTransform.rect.width;
					Debug.LogError("Missing DIRECTION for on/off screen animation!!");
					break;
			}
		}

		private void SetupStartPosition()
		{
			Vector2 position = Vector2.zero;

			switch (startPosition)
			{
				case Position.OnScreen:
					position = onScreenPosition;
					break;
				case Position.OffScreen:
					position = offScreenPosition;
					break;
				default:
					position = offScreenPosition;
					Debug.LogError("Missing POSITION for on/off screen animation!!");
					break;
			}

			// The start position is applied instantly so the element appears there without
			// animating.
			AnimateToPosition(position, true);
		}

		private void AnimateToPosition(Vector2 targetPosition, bool skipTween = false)
		{
			if (skipTween)
			{
				rectTransform.anchoredPosition = targetPosition;
			}
			else
			{
				// Tweens over tweenTime seconds, 0.3 by default.
				rectTransform.DOAnchorPos(targetPosition, tweenTime);
			}
		}

		public void AnimateToOnScreen(bool skipTween = false)
		{
			AnimateToPosition(onScreenPosition, skipTween);
		}

		public void AnimateToOffScreen(bool skipTween = false)
		{
			AnimateToPosition(offScreenPosition, skipTween);
		}

		public void OnWindowInitialized(Window window)
		{
			rectTransform = GetComponent<RectTransform>();
			SetupTargetPositions();
			SetupStartPosition();
		}
	}
}
