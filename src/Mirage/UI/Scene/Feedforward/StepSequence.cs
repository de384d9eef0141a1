/*
 * Keeps an ordered list of steps and gives each added step its index, and can be linked to a
 * PotentialSteps container.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.UI.Scene.Feedforward {
    public class StepSequence {
        private PotentialSteps potentialSteps;
        public PotentialSteps PotentialSteps {
            get { return potentialSteps; }
        }

        public void AddToPotentialSteps(PotentialSteps potentialSteps) {
            this.potentialSteps = potentialSteps;
        }

        private List<Step> steps = new List<Step>();

        public void Add(Step step) {
            // The index is read before the list grows, so it equals the new step's position: the
            // first step gets 0, the second 1.
            step.AddToSequence(this, steps.Count);
            steps.Add(step);
        }

        public bool ContainsPosition(IntVector2 coordinates) {
            // Matches on position alone and is true if any step sits on those coordinates.
            return steps.Exists(step => (step.Position == coordinates));
        }

        public int Count {
            get { return steps.Count; }
        }

        public Step this[int index] {
            get { return steps[index]; }
        }
    }
}
