/*
 * Configures the generic trigger-effect listener for death-triggered results. It uses a one-shot,
 * non-looping trigger effect, shown only when the attached unit, or failing that the hero, has an
 * ability whose trigger type is on-death.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class OnDeathEffectListener : GenericOnResultEffectListener<OnDeathTriggeredResult>
    {
        protected override bool IsLooping => false;

        protected override VisualEffectsPoolDataItem EffectType => VisualEffectsPoolDataItem.OnDeathAbilityTrigger;

        protected override bool HasRelatedEffect()
        {
            // The unit visual takes precedence. The hero is consulted only without one, and with
            // neither the result is false.
            if (this.unitVisuals != null)
            {
                return this.unitVisuals.Item.Ability != null &&
                       this.unitVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnDeath;
            }

            if (this.heroVisuals != null)
            {
                return this.heroVisuals.Item.Ability != null &&
                       this.heroVisuals.Item.Ability.TriggerType == AbilityTriggerType.OnDeath;
            }

            return false;
        }
    }
}
