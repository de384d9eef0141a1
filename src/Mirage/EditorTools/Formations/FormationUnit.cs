/*
 * Stores an index and draws a small yellow sphere at its position in the Scene view.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using UnityEngine;

	public class FormationUnit : MonoBehaviour
	{
		private int index;
		public int Index { get { return index; } set { index = value; } }
		
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(transform.position, 0.1f);
		}
	}
}
