/*
 * Describes a feedforward step that attacks the tile object at its position and always reports
 * itself as a potentially final step.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
    public class AttackStep : Step
    {
        Client.Board.TileObject enemyToAttack;
        
        public Client.Board.TileObject EnemyToAttack => enemyToAttack;

        public bool IsBaseAttack => IsEnemyBasePosition(Position);

        public override bool IsPotentiallyFinalStep => true;

        public AttackStep(IntVector2 position, Client.Board.TileObject enemyToAttack) : base(position)
        {
            this.enemyToAttack = enemyToAttack;
        }

        public static bool IsEnemyBasePosition(IntVector2 position)
        {
            // Rows 0 and 6 count as enemy bases, so (3, 6) is a base attack and (3, 5) is not.
            return (position.y == 0) || (position.y == 6);
        }
    }
}
