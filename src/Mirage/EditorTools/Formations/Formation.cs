/*
 * Holds the child transforms of one formation layout, filled in by
 * FormationManager.SetAllPositionValue.
 */
namespace Pelsara.Mirage.EditorTools.Formations
{
	using System.Collections.Generic;
	using UnityEngine;

	public class Formation : MonoBehaviour 
	{
		private List<Transform> formationPositions = new List<Transform>();

		public List<Transform> FormationPositions { get { return formationPositions; } }
	}
}
