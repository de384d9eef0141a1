/*
 * Draws a small sphere gizmo at each grid cell from -20 to 19 on both axes, placed in world space
 * through the IGrid service. The origin is gray, the positive Y axis blue, the positive X axis red
 * and every other cell cyan.
 */
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;

public class GridVisualization : MonoBehaviour {
	private ServiceReference<IGrid> grid;

	private void OnDrawGizmos() {
		Color defaultColor = Gizmos.color;
		for (int y = -20; y < 20; y++) {
			for (int x = -20; x < 20; x++) {
				if (x == 0 && y == 0) {
					Gizmos.color = Color.gray;
				} else if (x == 0 && y > 0) {
					Gizmos.color = Color.blue;
				} else if (y == 0 && x > 0) {
					Gizmos.color = Color.red;
				} else {
					Gizmos.color = Color.cyan;
				}
				IntVector2 pos = new IntVector2(x, y);
				Vector3 worldPosition = grid.Reference.CoordinatesToWorldPosition(pos);
				Gizmos.DrawSphere(worldPosition, 0.05f);
			}
		}
		// Restores the previous gizmo color so later gizmo drawing is unaffected.
		Gizmos.color = defaultColor;
	}
}
