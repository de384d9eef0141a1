/*
 * Configures the generic trigger-effect listener for combat-triggered results. It uses a looping
 * trigger effect, shown only when the attached unit, or failing that the hero, has an ability
 * whose trigger type is on-combat.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class OnCombatEffectListener : GenericOnResultEffectListener<OnCombatTriggeredResult>
    {
        protected override bool IsLooping => true;

        protected override VisualEffectsPoolDataItem EffectType => VisualEffectsPoolDataItem.OnCombatAbilityTrigger;

        protected override bool HasRelatedEffect()
        {
            // A present unit visual decides alone. The hero is checked only when no unit visual is
            // set, and with neither the effect is not shown.
            if (this.unitVisuals != null)
            {
                return this.unitVisuals.Item.Ability != null &&
                       this.unitVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnCombat;
            }

            if (this.heroVisuals != null)
            {
                return this.heroVisuals.Item.Ability != null &&
                       this.heroVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnCombat;
            }

            return false;
        }
    }
}
