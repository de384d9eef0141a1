/*
 * Lays pages side by side on its own canvas and pages through them by moving a UI camera along x,
 * with page i at i times pageDistance. A background drag listener set up in OnPool pans the camera
 * while dragging. On release, it picks the next page from recent drag speed or the nearest page,
 * tweens the camera there and raises OnSelectedPageChanged. Spawning resets to page 0, and
 * despawning destroys the pages. SetTransform must run before pages are added because it sets
 * their spacing.
 */
using Pelsara.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class PageViewRenderer
		: MonoBehaviour
		, IOnPool
		, IOnDespawn
		, IOnSpawn
	{
		//--Delegates
		public event Action<int> OnSelectedPageChanged;

		//--Fields
		private List<Page> activePages = new List<Page>();

		[SerializeField] UnityEngine.Camera uiCamera;
		[SerializeField] Canvas canvas;
		[SerializeField] DragListener backgroundDragListener;
		[SerializeField] RectTransform dragTransform;

		[SerializeField] RectTransform pageViewTransform;
		/// <summary>
		/// Horizontal spacing between pages, taken from the canvas width in SetTransform.
		/// </summary>
		private float pageDistance;

		private int selectedPage;
		[SerializeField] float swipeThreshold = 30f;

		//--Properties
		public Canvas Canvas { get { return this.canvas; } }
		public List<Page> ActivePages { get { return this.activePages; } }
		public int SelectedPage { get { return this.selectedPage; } }
		/// <summary>
		/// This needs at least one page, since selectedPage is 0 after a reset.
		/// </summary>
		public Page CurrentPage { get { return this.activePages[this.selectedPage]; } }

		#region Dragging

		/// <summary>
		/// Holds the last three drag samples (delta.x times frame time) used to judge swipe speed
		/// on release.
		/// </summary>
		Queue<float> dragMomentumQueue = new Queue<float>();
		int pageDraggingTowards = -1;
		#endregion

		//--Methods
		public void SetTransform(RectTransform rectTransform)
		{
			var myRectTransform = this.canvas.GetComponent<RectTransform>();
			var parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();

			myRectTransform.localScale = Vector3.one - parentRectTransform.lossyScale;
			myRectTransform.localPosition = parentRectTransform.localPosition;
			myRectTransform.sizeDelta = parentRectTransform.rect.size;
			this.pageDistance = myRectTransform.rect.size.x;

			float height = Screen.height;
			// The orthographic size is half the screen height scaled by canvas width over screen
			// width; for example, a 1080-wide canvas on a 1920x1080 screen gives 1080 × 0.5625 ×
			// 0.5 = 303.75.
			var scaledSize = myRectTransform.rect.width / Screen.width;
			height *= scaledSize;
			uiCamera.orthographicSize = height * .5f;

			// Set pageViewRenderer's transform to stretch to given RectTransform's size.
			pageViewTransform.pivot = rectTransform.pivot;
			pageViewTransform.anchorMax = rectTransform.anchorMax;
			pageViewTransform.anchorMin = rectTransform.anchorMin;
			pageViewTransform.offsetMax = rectTransform.offsetMax;
			pageViewTransform.offsetMin = rectTransform.offsetMin;
			pageViewTransform.anchoredPosition = rectTransform.anchoredPosition;
		}

		public void OnSpawn()
		{
			this.transform.localPosition += Vector3.up * 3000f;
			this.ResetSelectedPage();
			this.backgroundDragListener.Enabled = true;

			this.Enable(true);
		}

		public T[] CreatePages<T>(int numberOfPages, Page pagePrefab) where T : Page
		{
			var pages = new T[numberOfPages];
			for (int i = 0; i < numberOfPages; i++)
			{
				pages[i] = this.AddPage<T>(pagePrefab);
			}

			return pages;
		}

		public T[] CreatePages<T>(Page[] pagePrefabs) where T : Page
		{
			int numberOfPages = pagePrefabs.Length;
			var pages = new T[numberOfPages];
			for (int i = 0; i < numberOfPages; i++)
			{
				pages[i] = this.AddPage<T>(pagePrefabs[i]);
			}

			return pages;
		}

		private T AddPage<T>(Page pagePrefab) where T : Page
		{
			T page = (GameObject.Instantiate(pagePrefab.gameObject) as GameObject).GetComponent<T>();
			page.transform.SetParent(this.dragTransform, false);

			int index = this.activePages.Count;
			this.activePages.Add(page);
			page.Active = index == this.selectedPage;

			var rect = page.GetComponent<RectTransform>();
			// Pages run left to right; with pageDistance 800, index 2 sits at x = 1600.
			rect.anchoredPosition = new Vector2(index * pageDistance, 0);

			return page;
		}

		public void Enable(bool enable)
		{
			this.uiCamera.enabled = enable;
		}

		public void OnGUI()
		{
			GUI.Box(new Rect(-200, 0, 0, 0), "t");
		}

		public void OnPool()
		{
			this.backgroundDragListener.AddDragListener(this.OnDrag);
			this.backgroundDragListener.AddEndDragListener(this.OnDragEnd);
		}

		private void OnDrag(PointerEventData eventData)
		{
			var position = uiCamera.transform.localPosition;
			// Moving the pointer right moves the camera left, so content follows it; dividing by
			// the scale factor turns screen pixels into canvas units.
			position.x -= eventData.delta.x / this.canvas.scaleFactor;

			this.uiCamera.transform.localPosition = position;

			dragMomentumQueue.Enqueue(eventData.delta.x * Time.deltaTime);
			if (dragMomentumQueue.Count > 3)
			{
				dragMomentumQueue.Dequeue();
			}
		}

		private void OnDragEnd(PointerEventData eventData)
		{
			//Calculate momentum based on queue speed.
			float[] taps = dragMomentumQueue.ToArray();
			dragMomentumQueue.Clear();
			float momentum = 0f;
			for (int i = 0; i < taps.Length; i++)
			{
				momentum += taps[i];
			}
			// Momentum is the mean of up to three samples; for example, 12, 15 and 18 give 15.
			// With no samples this is 0/0, which gives NaN; that fails the threshold test and
			// falls back to the nearest page.
			momentum = momentum / (float)taps.Length;

			int index;
			// Above the threshold, positive momentum (dragging right) steps to the previous page
			// and negative momentum to the next, clamped to the page range; otherwise the page
			// nearest the camera is chosen.
			if (Mathf.Abs(momentum) > this.swipeThreshold)
			{
				index = ClampIndex(this.selectedPage + ((momentum > 0) ? -1 : 1));
			}
			else
			{
				index = GetPageIndex(this.uiCamera.transform.localPosition.x);
			}

			AnimateToPage(index);
		}

		private int GetPageIndex(float xPosition)
		{
			// For example, x = 1300 with pageDistance 800 rounds 1.625 to page 2, which is then
			// clamped to the existing pages.
			return ClampIndex(Mathf.RoundToInt(xPosition / this.pageDistance));
		}

		private float GetPosition(int index)
		{
			return this.pageDistance * ClampIndex(index);
		}

		public void AnimateToPage(Page page, bool instant = false)
		{
			var index = this.activePages.IndexOf(page);
			if (index < 0)
			{
				return;
			}
			this.AnimateToPage(index, instant);
		}

		private void AnimateToPage(int pageIndex, bool instant = false)
		{
			// The camera tween runs even when the page is unchanged, which snaps it back after a
			// short drag; instant uses 0.01 s instead of 0.3 s.
			this.uiCamera.transform.DOMoveX(GetPosition(pageIndex), instant ? 0.01f : 0.3f);

			if (pageIndex != this.selectedPage)
			{
				// The old page is deactivated and hidden before selectedPage moves; only then is
				// the new one shown and listeners given the new index.
				activePages[this.selectedPage].Active = false;
				activePages[pageIndex].Active = true;

				this.activePages[this.selectedPage].Hide();
				this.selectedPage = pageIndex;
				this.activePages[selectedPage].Show();

				if (OnSelectedPageChanged != null)
				{
					OnSelectedPageChanged(this.selectedPage);
				}
			}
		}

		private int ClampIndex(int index)
		{
			return Mathf.Clamp(index, 0, this.activePages.Count - 1);
		}

		public void OnDespawn()
		{
			this.Cleanup();
		}

		public void Cleanup()
		{
			for (int i = 0; i < this.activePages.Count; i++)
			{
			MonoBehaviour.Destroy(this.activePages[i].gameObject);
			}

			this.activePages.Clear();
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		public void MoveToNewCanvas(Transform objectToMove, Transform newParent, Canvas toRootCanvas)
		{
			// The camera's x offset is removed first, then the point passes through this canvas's
			// local space into the target root canvas.
			var position = objectToMove.position;
			position.x -= this.uiCamera.transform.localPosition.x;
			var newPosition = toRootCanvas.transform.TransformPoint(this.canvas.transform.InverseTransformPoint(position));
			objectToMove.SetParent(newParent, false);
			objectToMove.position = newPosition;
		}

		public void MoveFromCanvas(Transform objectToMove, Transform newParent, Canvas fromRootCanvas)
		{
			// This is the reverse of MoveToNewCanvas: the camera's x is added back so the object
			// lands on the page in view.
			var newPosition = this.canvas.transform.TransformPoint(fromRootCanvas.transform.InverseTransformPoint(objectToMove.position));
			newPosition.x += this.uiCamera.transform.localPosition.x;

			objectToMove.SetParent(newParent, false);
			objectToMove.position = newPosition;
		}

		public void DisableSwipe()
		{
			this.backgroundDragListener.Enabled = false;
		}

		public void ResetSelectedPage()
		{
			var position = uiCamera.transform.localPosition;
			position.x = 0f;
			this.uiCamera.transform.localPosition = position;

			this.selectedPage = 0;
			if (OnSelectedPageChanged != null)
			{
				OnSelectedPageChanged(this.selectedPage);
			}
		}
	}
}
