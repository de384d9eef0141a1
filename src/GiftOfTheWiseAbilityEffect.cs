/*
 * Toggles two parallel sets of crystal objects so the first amount of the active set are shown and
 * the matching inactive ones are hidden. It returns the shown active crystals, which
 * GiftOfTheWiseEffectListener uses as bolt start points.
 */
using Pelsara.Pooling;

public class GiftOfTheWiseAbilityEffect : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField] private UnityEngine.GameObject[] activeCrystals;
    [UnityEngine.SerializeField] private UnityEngine.GameObject[] inactiveCrystals;

    public UnityEngine.GameObject[] SetCrystalsActive(int amount) {
        // The array length is amount, so if amount exceeds the active crystal count the trailing
        // entries stay null; amount 2 with three crystals returns the first two.
        var activated = new UnityEngine.GameObject[amount];
        
        for (var index = 0; index < activeCrystals.Length; index++) {
            var shouldActivate = index < amount;
            activeCrystals[index].SetActive(shouldActivate);
            
            if (shouldActivate)
                activated[index] = activeCrystals[index];
        }
        
        // This is the inverse of the loop above: an inactive crystal shows only at an index at or
        // past amount, so amount 1 shows inactive crystals 1 and 2.
        for (var index = 0; index < inactiveCrystals.Length; index++)
            inactiveCrystals[index].SetActive(index >= amount);

        return activated;
    }
}
