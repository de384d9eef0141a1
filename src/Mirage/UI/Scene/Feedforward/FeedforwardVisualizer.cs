/*
 * Turns the potential steps of a card into pooled marker sprites on the board. The constructor
 * walks every step of every sequence and hands it to the visualizer registered for its exact
 * runtime type. That visualizer picks a sprite type from the step's place in its sequence and its
 * neighbours. CreateSprite converts grid coordinates to a world position, spawns the sprite and
 * keeps it, so SetOpacity and Destroy can act on everything created. Direction checks are mirrored
 * when the local player is not the bottom player.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pooling;
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Pooling;
using UnityEngine;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
    public class FeedforwardVisualizer
    {
		ServiceLocator.ServiceReference<Client.IGameService> gameService;
		ServiceLocator.ServiceReference<IGrid> grid;

        const float HEIGHT_OFFSET = 0.011f;
        const int SPRITE_TYPE_SEPARATION = 10;
        const int SPRITE_UNCERTAIN_VARIANT_OFFSET = 1;
        /// <summary>
        /// Only MovementStep and AttackStep are registered. A step of any other runtime type,
        /// including a subclass, makes the lookup throw KeyNotFoundException.
        /// </summary>
        Dictionary<Type, StepVisualizerBase> stepTypeToVisualizers;
        List<FeedforwardVisual> feedforwardVisuals = new List<FeedforwardVisual>();

        public FeedforwardVisualizer(PotentialSteps potentialSteps)
        {
            stepTypeToVisualizers = new Dictionary<Type, StepVisualizerBase>
            {
                {typeof(MovementStep), new StepVisualizer<MovementStep>(VisualizeMovementStep)},
                {typeof(AttackStep), new StepVisualizer<AttackStep>(VisualizeAttackStep)},
            };

            CreateVisuals(potentialSteps);
        }

        void CreateVisuals(PotentialSteps potentialSteps)
        {
            for (int i = 0; i < potentialSteps.Count; i++)
            {
                CreateSequenceVisuals(potentialSteps[i]);
            }
        }

        void CreateSequenceVisuals(StepSequence stepSequence)
        {
            for (int i = 0; i < stepSequence.Count; i++)
            {
                var step = stepSequence[i];
                var visualizer = stepTypeToVisualizers[step.GetType()];
                visualizer.Create(step);
            }
        }

        bool IsInversed()
        {
            // True when the local player is not the bottom player. The four direction checks then
            // swap Forward with Back and Left with Right.
            return gameService.Reference.LocalPlayer != gameService.Reference.BottomPlayer;
        }

        bool IsForward(IntVector2 direction)
        {
            // On a mirrored board the opposite direction is checked.
            return direction == (IsInversed() ? IntVector2.Back : IntVector2.Forward);
        }

        bool IsBackward(IntVector2 direction)
        {
            return direction == (IsInversed() ? IntVector2.Forward : IntVector2.Back);
        }

        bool IsLeft(IntVector2 direction)
        {
            return direction == (IsInversed() ? IntVector2.Right : IntVector2.Left);
        }

        bool IsRight(IntVector2 direction)
        {
            return direction == (IsInversed() ? IntVector2.Left : IntVector2.Right);
        }

        void VisualizeMovementStep(MovementStep step)
        {
            FeedforwardVisualsPoolType sprite = FeedforwardVisualsPoolType.None;

            // IsFirst is tested before IsLast, so a one-step sequence gets the first-step icon: a
            // placement icon for building cards, otherwise the move icon.
            if (step.IsFirst)
            {
                CardType cardType = step.Sequence.PotentialSteps.Card.CardType;
                if (cardType == CardType.Building)
                {
                    sprite = FeedforwardVisualsPoolType.IconPlaceBuilding;
                }
                else
                {
                    sprite = FeedforwardVisualsPoolType.IconMove;
                }
            }
            else if (step.IsLast)
            {
                // A final move after an attack uses the variant icon.
                if (step.Previous is AttackStep)
                {
                    sprite = FeedforwardVisualsPoolType.IconMoveNoBottomPotentially;
                }
                else
                {
                    sprite = FeedforwardVisualsPoolType.IconMove;
                }
            }
            else
            {
                IntVector2 previous = step.Previous.Position;
                IntVector2 current = step.Position;
                // Direction of the move into this step. The next step's direction defaults to it
                // when there is no next step.
                IntVector2 direction = (current - previous).Normalized;
                IntVector2 nextDirection = direction;

                if (step.Next != null)
                {
                    nextDirection = (step.Next.Position - current).Normalized;
                }

                // An unchanged direction draws a straight line. A turn draws a corner only when
                // coming forward and turning left or right. A straight move backward or any other
                // turn leaves sprite as None.
                if (nextDirection == direction)
                {
                    if (IsForward(direction))
                    {
                        sprite = FeedforwardVisualsPoolType.LineStraightUp;
                    }
                    else if (IsLeft(direction))
                    {
                        sprite = FeedforwardVisualsPoolType.LineStraightLeft;
                    }
                    else if (IsRight(direction))
                    {
                        sprite = FeedforwardVisualsPoolType.LineStraightRight;
                    }
                }
                else if (IsForward(direction) && IsLeft(nextDirection))
                {
                    sprite = FeedforwardVisualsPoolType.LineCornerForwardToLeft;

                }
                else if (IsForward(direction) && IsRight(nextDirection))
                {
                    sprite = FeedforwardVisualsPoolType.LineCornerForwardToRight;
                }
            }

            // Uncertain steps are swapped to their uncertain variant inside CreateSprite.
            CreateSprite(sprite, step.Position, step.IsUncertainToOccur);
        }

        void VisualizeAttackStep(AttackStep step)
        {
            FeedforwardVisualsPoolType sprite = FeedforwardVisualsPoolType.None;

            // A base attack takes precedence over the chained-attack icon, which is used when the
            // previous step was also an attack.
            if (step.IsBaseAttack)
            {
                sprite = FeedforwardVisualsPoolType.IconAttackBase;
            }
            else if (step.Previous is AttackStep)
            {
                sprite = FeedforwardVisualsPoolType.IconAttackNoBottomPotentially;
            }
            else
            {
                sprite = FeedforwardVisualsPoolType.IconAttack;
            }

            CreateSprite(sprite, step.Position, step.IsUncertainToOccur);
        }

        FeedforwardVisualsPoolType GetUncertainSprite(FeedforwardVisualsPoolType sprite)
        {
            int spriteInt = (int)sprite;
            // Sprite types are laid out in groups of ten, with the uncertain variant one above the
            // base. A value such as 20 becomes 21, while 21 or 23 is returned unchanged.
            if (spriteInt % SPRITE_TYPE_SEPARATION == 0)
            {
                return (FeedforwardVisualsPoolType)(spriteInt + SPRITE_UNCERTAIN_VARIANT_OFFSET);
            }

            return sprite;
        }

        void CreateSprite(FeedforwardVisualsPoolType sprite, IntVector2 coordinates, bool isUncertain = false)
        {
            if (isUncertain)
            {
                sprite = GetUncertainSprite(sprite);
            }

            Vector3 worldPosition = grid.Reference.CoordinatesToWorldPosition(coordinates);
            // HEIGHT_OFFSET lifts the sprite 0.011 units along world up from the grid position.
            PoolMember poolMember = SimplePool.SpawnType(sprite, worldPosition + (Vector3.up * HEIGHT_OFFSET));
            feedforwardVisuals.Add(new FeedforwardVisual(poolMember));
        }

        public void SetOpacity(float fraction)
        {
            for (int i = 0; i < feedforwardVisuals.Count; i++)
            {
                feedforwardVisuals[i].SetOpacity(fraction);
            }
        }

        public void Destroy()
        {
            for (int i = 0; i < feedforwardVisuals.Count; i++)
            {
                feedforwardVisuals[i].Despawn();
            }

            // Clearing prevents the same pooled members from being despawned twice if Destroy is
            // called again.
            feedforwardVisuals.Clear();
        }
    }   
}
