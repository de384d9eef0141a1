/*
 * Declares a pool controller asset that maps each GridVisualsPoolType value to a pooled prefab,
 * found by enum value once Register has run.
 */
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenuAttribute(menuName = "ScriptableObject/GridVisualsPoolData", fileName = "GridVisualsPoolData")]
	public class GridVisualsPoolController : BaseStormboundPoolController<GridPoolData, GridVisualsPoolType> { }

	public class GridPoolData : BaseStormboundPoolData<GridVisualsPoolType> {}
}
