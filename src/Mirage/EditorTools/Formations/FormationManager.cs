/*
 * Serves unit positions from formation layouts built as child objects: each child carries a
 * Formation, and that child's own children mark unit spots. Awake publishes the static Instance
 * and collects the layouts, so GetFormation works only after it runs. GetFormation reads a
 * layout's local positions, mirrors them for remote players and may sort them. SortObjects applies
 * the same ordering to components by world position, and GetOrderByDirection turns an axis
 * direction into an order.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using System.Collections.Generic;
	using UnityEngine;

	public class FormationManager : MonoBehaviour
	{
		public static FormationManager Instance;

		public enum SortingOrder
		{
			None,
			BackToFront,
			FrontToBack,
			LeftToRight,
			RightToLeft
		}

		private Object objectToSpawn;
		private List<Formation> formationsList = new List<Formation>();
		private bool useDefaults = true;

		public List<Formation> FormationsList { get { return formationsList; } }
		public bool UseDefaults { get { return useDefaults; } set { useDefaults = value; } }
		public Object ObjectToSpawn { get { return objectToSpawn; } set { objectToSpawn = value; } }

		public IntVector2 MaxFormationSize = new IntVector2(3, 3);

		private Vector2 tileSize = Vector2.one;
		
		public Vector2 TileSize 
		{ 
			get { return tileSize; } 
			set 
			{ 
				tileSize = value; 
			} 
		}

		private void Awake()
		{
			Instance = this;
			this.SetAllPositionValue();
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(tileSize.x, 0, tileSize.y));
		}
		
		/// <summary>
		/// Each direct child is expected to have a Formation. The list is rebuilt from scratch, so
		/// child order decides which layout sits at which index.
		/// </summary>
		public void SetAllPositionValue()
		{
			FormationsList.Clear();
			for (int i = 0; i < transform.childCount; i++)
			{
				Formation n = transform.GetChild(i).GetComponent<Formation>();
				n.FormationPositions.Clear();
				FormationsList.Add(n);
				for (int j = 0; j < n.transform.childCount; j++)
				{
					n.FormationPositions.Add(n.transform.GetChild(j));
				}
			}
		}

		public Vector3 GetPositionFromFormation(int currentStrength, int unitIndex, Configs.Players.PlayerType playerType)
		{
			// Layout k in child order holds the spots for k units, so a strength of 3 reads the
			// third child. unitIndex must be below that child's count.
			var c = FormationsList[currentStrength - 1];
			var targetFormationPosition = c.FormationPositions[unitIndex].localPosition;

			if (playerType == Configs.Players.PlayerType.RemotePlayer)
			{
				// Negating z places remote units on the opposite side of the origin.
				targetFormationPosition.z = -targetFormationPosition.z;
			}

			return targetFormationPosition;
		}

		public List<Vector3> GetFormation(int currentStrength, Configs.Players.PlayerType playerType, Vector3 direction)
		{
			return GetFormation(currentStrength, playerType, GetOrderByDirection(direction));
		}

		public List<Vector3> GetFormation(int currentStrength, Configs.Players.PlayerType playerType, SortingOrder order)
		{
			List<Vector3> c = new List<Vector3>();

			for (int n = 0; n < currentStrength; n++)
			{
				c.Add(this.GetPositionFromFormation(currentStrength, n, playerType));
			}

			// An unsorted result keeps the child order of the layout's spot transforms.
			if (order == FormationManager.SortingOrder.None)
			{
				return c;
			}

			c.Sort((c1, c2) => CompareFormation(order, c1, c2));

			return c;
		}

		public static List<T> SortObjects<T>(List<T> objectsToOrder, Vector3 direction) where T : MonoBehaviour
		{
			return FormationManager.SortObjects(objectsToOrder, FormationManager.GetOrderByDirection(direction));
		}

		public static List<T> SortObjects<T>(List<T> objectsToOrder, SortingOrder order) where T : MonoBehaviour
		{
			objectsToOrder.Sort((c1, c2) => CompareFormation(order, c1.transform.position, c2.transform.position));
			return objectsToOrder;
		}

		private static int CompareFormation(SortingOrder order, Vector3 c1, Vector3 c2)
		{
			switch (order)
			{
				case FormationManager.SortingOrder.BackToFront:
					// The key weights z by 1000, so z decides and x only breaks ties. (x 2, z 1)
					// gives 1002 and (x -1, z 2) gives 1999, so after the negation the second
					// comes first.
					float x = c1.z * 1000f + c1.x;
					return -x.CompareTo(c2.z * 1000f + c2.x);
				case FormationManager.SortingOrder.FrontToBack:
					float x2 = c1.z * 1000f + c1.x;
					return (x2).CompareTo(c2.z * 1000f + c2.x);

				case FormationManager.SortingOrder.LeftToRight:
					// This uses the same scheme with x as the main axis, and the negation puts
					// larger x first.
					float x3 = c1.x * 1000f + c1.z;
					return -(x3).CompareTo(c2.x * 1000f + c2.z);

				case FormationManager.SortingOrder.RightToLeft:
					float x4 = c1.x * 1000f + c1.z;
					return x4.CompareTo(c2.x * 1000f + c2.z);
			}

			return 0;
		}

		public static FormationManager.SortingOrder GetOrderByDirection(Vector3 direction)
		{

			// Only near-exact unit axes match, and x is tested before z. Diagonal or other
			// directions give None, which leaves lists unsorted.
			if (Mathf.Approximately(direction.x, 1f))
			{

				return FormationManager.SortingOrder.LeftToRight;
			}
			if (Mathf.Approximately(direction.x, -1f))
			{

				return FormationManager.SortingOrder.RightToLeft;
			}
			if (Mathf.Approximately(direction.z, 1f))
			{

				return FormationManager.SortingOrder.BackToFront;
			}
			if (Mathf.Approximately(direction.z, -1f))
			{
				return FormationManager.SortingOrder.FrontToBack;
			}

			return FormationManager.SortingOrder.None;
		}
	}
}
