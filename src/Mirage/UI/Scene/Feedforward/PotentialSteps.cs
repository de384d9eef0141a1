/*
 * Holds the card and the ordered step sequences that the feedforward visualizer draws for it.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
    public class PotentialSteps
    {
        Card card;
        List<StepSequence> stepSequences = new List<StepSequence>();

        public PotentialSteps(Card card)
        {
            this.card = card;
        }

        public Card Card => card;

        public int Count => stepSequences.Count;

        public StepSequence AddSequence()
        {
            StepSequence stepSequence = new StepSequence();
            // Linked back to this container before being stored, then returned for the caller to
            // fill.
            stepSequence.AddToPotentialSteps(this);
            stepSequences.Add(stepSequence);
            return stepSequence;
        }

        public StepSequence this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
                return stepSequences[index];                
            }
        }
    }
}
