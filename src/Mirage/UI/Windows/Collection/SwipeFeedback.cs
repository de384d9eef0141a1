using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Collection
{
	/// <summary>
	/// Shows where a paged view stands: one indicator per page with the current one highlighted,
	/// and while the pages are dragged, hints of the rows of the page the drag leads to.
	/// </summary>
	public class SwipeFeedback : MonoBehaviour
	{
		/// <summary>
		/// What the feedback needs to know of a page: how many rows of cards it holds.
		/// </summary>
		public struct PageInfo
		{
			public readonly int Rows;

			public PageInfo(int rows)
			{
				Rows = rows;
			}
		}

		[SerializeField]
		private Image pageIndicatorTemplate;

		[SerializeField]
		private Color currentPageColor = Color.white;

		[SerializeField]
		private Color otherPageColor = Color.grey;

		[SerializeField]
		private CanvasGroup rowHintsGroup;

		/// <summary>
		/// Laid out for the next page, on the right; mirrored for the previous page.
		/// </summary>
		[SerializeField]
		private GameObject[] rowHints = new GameObject[0];

		/// <summary>
		/// Drag distance at which the hints are fully visible.
		/// </summary>
		[SerializeField]
		private float fullHintDistance = 90f;

		private PageSwipe pageSwipe;
		private List<PageInfo> pages = new List<PageInfo>();
		private List<Image> indicators = new List<Image>();
		private int currentPage;

		public void SetPageSwipe(PageSwipe pageSwipe)
		{
			if (this.pageSwipe != null)
			{
				this.pageSwipe.OnSelectedPageChanged -= OnSelectedPageChanged;
				this.pageSwipe.OnDragChange -= OnDragChange;
			}

			this.pageSwipe = pageSwipe;
			pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
			pageSwipe.OnDragChange += OnDragChange;
		}

		/// <summary>
		/// Indicators are cloned from the template and kept for reuse; surplus ones are hidden.
		/// </summary>
		public void SetPages(List<PageInfo> pages, int currentPage)
		{
			this.pages = pages;
			pageIndicatorTemplate.gameObject.SetActive(false);

			while (indicators.Count < pages.Count)
			{
				Image indicator = Instantiate(pageIndicatorTemplate);
				indicator.transform.SetParent(pageIndicatorTemplate.transform.parent, false);
				indicators.Add(indicator);
			}

			for (int i = 0; i < indicators.Count; i++)
			{
				indicators[i].gameObject.SetActive(i < pages.Count);
			}

			OnSelectedPageChanged(this.currentPage, currentPage);
		}

		private void OnSelectedPageChanged(int previousPage, int page)
		{
			currentPage = page;
			for (int i = 0; i < indicators.Count; i++)
			{
				indicators[i].color = i == page ? currentPageColor : otherPageColor;
			}

			rowHintsGroup.alpha = 0f;
		}

		/// <summary>
		/// Dragging to the right (positive) leads to the previous page.
		/// </summary>
		private void OnDragChange(float dragDistance)
		{
			int targetPage = currentPage + (dragDistance > 0f ? -1 : 1);
			if (targetPage < 0 || targetPage >= pages.Count)
			{
				rowHintsGroup.alpha = 0f;
				return;
			}

			rowHintsGroup.transform.localScale = new Vector3(dragDistance > 0f ? -1f : 1f, 1f, 1f);
			for (int i = 0; i < rowHints.Length; i++)
			{
				rowHints[i].SetActive(i < pages[targetPage].Rows);
			}

			rowHintsGroup.alpha = Mathf.Clamp01(Mathf.Abs(dragDistance) / fullHintDistance);
		}
	}
}
