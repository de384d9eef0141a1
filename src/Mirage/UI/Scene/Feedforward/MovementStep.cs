/*
 * Represents a plain movement step that adds nothing to Step beyond its position.
 */
namespace Pelsara.Mirage.UI.Scene.Feedforward
{
    public class MovementStep : Step
    {
        public MovementStep(IntVector2 position) : base(position)
        {
        }
    }
}
