/*
 * A step knows its grid position and, once AddToSequence has run, its owning sequence and index,
 * from which it works out its neighbours and whether it is first or last. IsUncertainToOccur walks
 * back through the earlier steps and is true when any of them may be the final one.
 */
namespace Pelsara.Mirage.UI.Scene.Feedforward {
    public abstract class Step {
        private IntVector2 position;

        public Step(IntVector2 position) {
            this.position = position;
        }

        public IntVector2 Position {
            get { return position; }
        }

        private StepSequence sequence;
        public StepSequence Sequence {
            get { return sequence; }
        }

        private int index;

        public virtual bool IsPotentiallyFinalStep {
            get { return false; }
        }

        /// <summary>
        /// Recursive: for steps A, B, C where only A returns true from IsPotentiallyFinalStep, B
        /// and C are both uncertain and A is not, because C inherits it through B.
        /// </summary>
        public bool IsUncertainToOccur {
            get {
                if (Previous == null)
                    return false;

                return Previous.IsPotentiallyFinalStep || Previous.IsUncertainToOccur;
            }
        }

        public Step Previous {
            get {
                if (index == 0)
                    return null;
                return sequence[index - 1];
            }
        }

        /// <summary>
        /// Next and IsLast read the sequence, so they need AddToSequence to have run first;
        /// Previous returns null for index 0 without touching it.
        /// </summary>
        public Step Next {
            get {
                if (index == sequence.Count - 1)
                    return null;
                return sequence[index + 1];
            }
        }

        public bool IsFirst {
            get { return index == 0; }
        }

        public bool IsLast {
            get { return index == sequence.Count - 1; }
        }

        /// <summary>
        /// StepSequence.Add calls this with the step's slot, and Previous and Next are only right
        /// while that index matches its place in the list.
        /// </summary>
        public void AddToSequence(StepSequence sequence, int index) {
            this.sequence = sequence;
            this.index = index;
        }
    }
}
