using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Asset holding the ability effect handlers. They are looked up through
	/// AbilityEffectResultTask.Values.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/Ability Effect Data", fileName = "AbilityEffectData")]
	public class AbilityEffectData : Enum<AbilityEffectResultTask> { }
}
