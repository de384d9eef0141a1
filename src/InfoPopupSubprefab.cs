/*
 * Declares a SubPrefab whose instance type is the InfoPopup component.
 */
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.UI.Widgets.Popups;

public class InfoPopupSubprefab : SubPrefab<InfoPopup> { }
