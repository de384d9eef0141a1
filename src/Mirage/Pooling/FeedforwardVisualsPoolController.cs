/*
 * Declares a pool controller asset that maps each FeedforwardVisualsPoolType value to its pooled
 * prefab and preload count through the enum-keyed base controller.
 */
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenu(menuName = "ScriptableObject/FeedforwardPoolData", fileName = "FeedForwardData")]
	public class FeedforwardVisualsPoolController : BaseStormboundPoolController<FeedforwardDataItem, FeedforwardVisualsPoolType> { }

	public class FeedforwardDataItem : BaseStormboundPoolData<FeedforwardVisualsPoolType> {}
}
