/*
 * The front end for a swipeable paged area. Initialize spawns a pooled PageViewRenderer, fits it
 * to this RectTransform and, when ticks are on, moves an active marker to follow the selected
 * page. The count-based CreatePages resizes a row of pooled tick images to the page count before
 * the renderer builds the pages. Window show, hide and focus calls go to the current page or the
 * renderer's children. Initialize must run before CreatePages or Cleanup.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class PageView
		: MonoBehaviour
		, IOnWindowFocus
		, IOnWindowShow
		, IOnWindowHide
	{
		//--Fields
		private PageViewRenderer pageViewRenderer;

		[SerializeField] bool useTicks = true;
		private List<Image> pageTicks = new List<Image>();
		[SerializeField] Image emptyPageTick;
		[SerializeField] Transform activePageTick;
		[SerializeField] bool DisableSwipe;

		//--Properties
		public PageViewRenderer Renderer { get { return this.pageViewRenderer; } }

		//--Methods
		public void Initialize()
		{
			var spawned = SimplePool.SpawnType<UIPoolDataItem>(UIPoolDataItem.PageView);
			this.pageViewRenderer = spawned.GetComponent<PageViewRenderer>();
			this.pageViewRenderer.SetTransform(this.GetComponent<RectTransform>());

			if (this.DisableSwipe)
			{
				pageViewRenderer.DisableSwipe();
			}

			if (this.useTicks)
			{
				this.pageViewRenderer.OnSelectedPageChanged += UpdatePageTicks;
			}
		}

		private void UpdatePageTicks(int index)
		{
			// The index is clamped into the tick list; for example, page 5 with 3 ticks selects
			// tick 2.
			index = Mathf.Clamp(index, 0, this.pageTicks.Count - 1);
			this.activePageTick.gameObject.SetActive(true);
			this.activePageTick.SetParent(this.pageTicks[index].transform, false);
			this.activePageTick.transform.localPosition = Vector3.zero;

			// Finishing any running tween first keeps an earlier pop-in from overlapping this one;
			// the marker then scales from 0 to 1 over 0.25 s.
			this.activePageTick.DOKill(true);
			this.activePageTick.localScale = Vector3.zero;
			this.activePageTick.DOScale(1f, .25f);
		}

		public T[] CreatePages<T>(int numberOfPages, Page pagePrefab) where T : Page
		{
			if (this.useTicks)
			{
				// The marker is unparented first so despawning a tick that holds it does not take
				// the marker along.
				this.activePageTick.SetParent(null, false);

				// Surplus ticks are despawned from the end; for example, 5 ticks and 3 pages
				// removes indices 4 and then 3. Missing ticks are then spawned as copies of the
				// template beside it.
				for (int i = this.pageTicks.Count - 1; i >= numberOfPages; i--)
				{
					SimplePool.Despawn(this.pageTicks[i].gameObject);
					this.pageTicks.RemoveAt(i);
				}

				for (int i = this.pageTicks.Count; i < numberOfPages; i++)
				{
					var tick = SimplePool.Spawn(this.emptyPageTick.gameObject).GetComponent<Image>();
					tick.gameObject.SetActive(true);
					tick.transform.SetParent(this.emptyPageTick.transform.parent, false);
					this.pageTicks.Add(tick);
				}

				this.activePageTick.SetAsLastSibling();
				this.UpdatePageTicks(this.pageViewRenderer.SelectedPage);
			}

			return this.pageViewRenderer.CreatePages<T>(numberOfPages, pagePrefab);
		}

		public T[] CreatePages<T>(T[] pagePrefabs) where T : Page
		{
			return this.pageViewRenderer.CreatePages<T>(pagePrefabs);
		}

		public void Cleanup()
		{
			this.pageViewRenderer.CurrentPage.Hide();
			this.pageViewRenderer.OnSelectedPageChanged -= UpdatePageTicks;
			SimplePool.Despawn(this.pageViewRenderer.gameObject);
			this.pageViewRenderer = null;
		}

		public void OnWindowFocus()
		{
			if (this.pageViewRenderer == null) { return; }
			var windows = this.pageViewRenderer.GetComponentsInChildren<IOnWindowFocus>(true);
			foreach (var window in windows)
			{
				window.OnWindowFocus();
			}
		}

		public void OnWindowHide()
		{
			if (this.pageViewRenderer == null) { return; }
			this.pageViewRenderer.CurrentPage.Hide();
		}

		public void OnWindowShow()
		{
			if (this.pageViewRenderer == null) { return; }
			this.pageViewRenderer.CurrentPage.Show();
		}
	}
}
