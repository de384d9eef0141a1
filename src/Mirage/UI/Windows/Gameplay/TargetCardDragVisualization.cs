/*
 * Handles dragging a card onto board tiles. When a drag begins it outlines the tiles from the
 * card's play options. On each drag step it casts the pointer onto the ground plane, maps the hit
 * point to a grid coordinate and tile, and updates the target preview only when the tile changes.
 * On drop, PlayCard either asks the game service to play on the selected tile, or shows a message
 * explaining the refusal and returns a rejected promise. selectedTile and targetOutline carry
 * state between these calls, and both PlayCard and Cancel clear the outline.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Scene;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class TargetCardDragVisualization : MonoBehaviour, ICardDragVisualization
	{
		/// <summary>
		/// Message keys passed to GameplayMessageService when a drop is refused.
		/// </summary>
		private const string REQUIRE_NON_BUILDING = "require-non-building";
		private const string REQUIRE_NON_BASE = "require-non-base";
		private const string REQUIRE_TARGET = "require-target";
		private const string REQUIRE_ENEMY = "require-enemy";
		private const string REQUIRE_FRIENDLY = "require-friendly";
		private const string INVALID_PLACEMENT = "invalid-placement";
		private const string INVALID_PLACEMENT_TERRITORY = "invalid-placement-territory";

		private ServiceReference< VisualsManager > visualsManager = null;
		private ServiceReference< IGameService > gameService = null;
		private ServiceReference< IGrid > grid = null;
		private ServiceReference< GameplayMessageService > messageService = null;
		private ServiceReference< CameraController > cameraController = null;

		private Tile selectedTile = null;
		private CanvasGroup canvasGroup = null;
		private GridOutline targetOutline = null;

		private void Awake()
		{
			canvasGroup = GetComponent< CanvasGroup >();
		}

		public void OnBeginDrag( Vector3 dragPosition, CardVisuals cardVisuals )
		{
			ShowTargetOptions( cardVisuals );
		}

		public void OnDrag( Vector3 dragPosition, CardVisuals cardVisuals )
		{
			float dist = 0;
			Ray ray = cameraController.Reference.ActiveCamera.ScreenPointToRay( dragPosition );
			// The ground plane is y = 0 facing up, and the ray's distance to it gives the world
			// point under the pointer.
			Plane plane = new Plane( Vector3.up, 0 );
			plane.Raycast( ray, out dist );
			Debug.DrawRay( ray.origin, ray.direction * 300, Color.yellow );

			Vector3 worldPoint = ray.origin + ray.direction * dist;
			IntVector2 boardPosition = grid.Reference.WorldPositionToCoordinates( worldPoint );
			Tile targetTile = gameService.Reference.GameBoard.GetTile( boardPosition );

			// Staying on the same tile changes nothing, so the preview is not re-shown every
			// frame.
			if(targetTile == selectedTile)
				return;

			// Leaving the board hides the preview, and reaching a new tile shows it at that
			// coordinate.
			if(selectedTile != null && targetTile == null)
				visualsManager.Reference.GetTargetVisuals().Hide();
			else if(targetTile != null && targetTile != selectedTile)
				visualsManager.Reference.GetTargetVisuals().Show( cardVisuals.Item as Card, boardPosition );

			selectedTile = targetTile;
		}

		public void OnFieldEnter( CardVisuals cardVisuals )
		{
			// Whether the card enters or leaves the field, its visual stays shown at this object's
			// transform.
			cardVisuals.ShowAt( this.transform );
		}

		public void OnFieldExit( CardDragPointer pointer, CardVisuals cardVisuals )
		{
			cardVisuals.ShowAt( this.transform );
		}

		public void Cancel()
		{
			HideTargetOptions();
			
			if(selectedTile != null)
			{
				visualsManager.Reference.GetTargetVisuals().Hide();
				selectedTile = null;
			}
		}

		public IPromise PlayCard( CardVisuals cardVisuals )
		{
			Card card = cardVisuals.Item as Card;
			HideTargetOptions();

			// A valid tile plays the card, and if the play fails, the catch handler hides the
			// preview.
			if(selectedTile != null && card.CanBePlayedAt( selectedTile ))
			{
				return PlayCard( card ).Catch( ( Exception ex ) =>
				{
					visualsManager.Reference.GetTargetVisuals().Hide();
				} );
			}
			else if(selectedTile != null && card.CanBePlayedAt( selectedTile ) == false)
			{
				// For spells, the message is chosen as follows: an empty tile needs a target, a
				// building or base is refused, a unit controlled by the local player needs an
				// enemy, and any other unit needs a friendly one.
				if(card.CardType == CardType.Spell)
				{
					if( selectedTile.TileObject == null )
					{
						messageService.Reference.Show( REQUIRE_TARGET, true );	
					}
					else if( selectedTile.TileObject is Building || selectedTile.TileObject is Base )
					{
						if( selectedTile.TileObject as Building != null )
							messageService.Reference.Show( REQUIRE_NON_BUILDING, true );
						else
							messageService.Reference.Show( REQUIRE_NON_BASE, true );

					}
					else if( selectedTile.TileObject.Controller == gameService.Reference.LocalPlayer )
					{
						messageService.Reference.Show( REQUIRE_ENEMY, true );
					}
					else
					{
						messageService.Reference.Show( REQUIRE_FRIENDLY, true );
					}
				}
				else
				{
					// For non-spells, an occupied tile is an invalid placement and an empty but
					// refused tile is outside allowed territory.
					if(selectedTile.TileObject != null)
					{
						messageService.Reference.Show( INVALID_PLACEMENT, true );
					}
					else
					{
						messageService.Reference.Show( INVALID_PLACEMENT_TERRITORY, true );
					}
				}
			}

			// Reached for every refusal, including a drop with no tile. The preview is hidden and
			// the promise is rejected with null.
			visualsManager.Reference.GetTargetVisuals().Hide();
			return Promise.Rejected( null );
		}

		private IPromise PlayCard( Card card )
		{
			// Cards that need a target mark the preview as selected before the play request.
			if(card.NeedsTarget())
				visualsManager.Reference.GetTargetVisuals().Select();

			// The tile is copied and then cleared so the next drag starts without a selection.
			Tile tile = selectedTile;
			selectedTile = null;
			return gameService.Reference.PlayCard( card, tile );
		}

		private void ShowTargetOptions( CardVisuals cardVisuals )
		{
			// A card with no play options gets no outline.
			PlayOptions options = gameService.Reference.Options.GetPlayOptions( cardVisuals.Item as Card );

			if( options != null )
			{
				targetOutline = new GridOutline( options.OptionGrid );
			}
		}

		/// <summary>
		/// Can be called repeatedly, because the outline is destroyed only if one exists.
		/// </summary>
		private void HideTargetOptions()
		{
			if( targetOutline != null )
			{
				targetOutline.Destroy();
				targetOutline = null;
			}
		}
	}
}
