/*
 * A base page type whose public Display, Show and Hide calls forward to empty virtual hooks for
 * subclasses; Active is a flag the renderer sets.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class Page
		: MonoBehaviour
	{
		//--Methods
		public void Display()
		{
			this.OnDisplay();
		}

		protected virtual void OnDisplay() { }

		public void Show()
		{
			this.OnShow();
		}

		protected virtual void OnShow() { }

		public void Hide()
		{
			this.OnHide();
		}

		protected virtual void OnHide() { }

		//--Properties
		public bool Active { get; set; }
	}
}
