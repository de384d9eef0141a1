/*
 * Base for components that apply a seasonal change when a particular window is shown. On Start it
 * waits for the season service to initialize, and if the configured season is not current it
 * removes itself. Otherwise it listens for window-shown events and also checks the focused window
 * at once, so a window that is already open is handled. Subclasses implement OnAssignedWindowShow,
 * which runs only for the matching window ID.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using Pelsara.Mirage.Seasonal;

public abstract class SeasonalBehaviour : MonoBehaviour
{
	[SerializeField]
	protected SeasonDataItem season;
	[SerializeField]
	protected WindowID window;

	private static ServiceReference<SeasonService> seasonService = new ServiceReference<SeasonService>();
	private static ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

	protected SeasonService SeasonService { get { return seasonService.Reference; } }
	protected IWindowService WindowService { get { return windowService.Reference; } }

	protected abstract void OnAssignedWindowShow();

	private void Start()
	{
		SeasonService.OnInitialized += OnServiceInitialized;
	}

	private void OnServiceInitialized()
	{
		// Unsubscribes first so the handler runs only once, even when the add accessor dispatched
		// it immediately.
		SeasonService.OnInitialized -= OnServiceInitialized;

		if (!SeasonService.IsSeason(season))
		{
			DestroyAndStopListening();
			return;
		}

		WindowService.OnShowWindowEvent += OnWindowShown;
		OnWindowShown(windowService.Reference.FocussedWindow);
	}

	private void OnWindowShown(IWindow window)
	{
		if (window == null || window.ID != this.window)
			return;

		OnAssignedWindowShow();
	}

	private void OnDestroy()
	{
		WindowService.OnShowWindowEvent -= OnWindowShown;
	}

	protected void DestroyAndStopListening()
	{
		WindowService.OnShowWindowEvent -= OnWindowShown;
		// Destroys only this component, not its GameObject.
		Destroy(this);
	}
}
