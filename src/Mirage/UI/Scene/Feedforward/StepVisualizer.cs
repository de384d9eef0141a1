/*
 * Lets visualizers for different step types be kept under one base and called with a plain Step,
 * which is forwarded to a typed creator delegate.
 */
namespace Pelsara.Mirage.UI.Scene.Feedforward {
    public abstract class StepVisualizerBase {
        public abstract void Create(Step unitStep);
    }

    public class StepVisualizer<T> : StepVisualizerBase where T : Step {
        public delegate void StepVisualizerCreator(T unitStep);
        private StepVisualizerCreator creator;

        public StepVisualizer(StepVisualizerCreator creator) {
            this.creator = creator;
        }

        public override void Create(Step unitStep) {
            // The as cast gives null when the step is not a T, so the creator then receives null.
            creator(unitStep as T);
        }
    }
}
