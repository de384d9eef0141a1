/*
 * Tracks an estimate of server time and the current turn deadline, and raises turn timer events.
 * Server time is stored with the local clock reading at which it arrived, and CurrentServerTime
 * adds the local time elapsed since then. OnGameSceneStart wires server-time replies to
 * UpdateServerTime and all three match timer listeners to UpdateTurnTimer. It also ties a
 * per-frame TurnTimerUpdated dispatch to game start and end.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.SceneManagement;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Timers
{
	public class TimerService : MonoBehaviour, IOnGameSceneStart
	{
		public event Action LocalPlayerTimerStarted;
		public event Action LocalPlayerTimerExtended;
		public event Action LocalPlayerTimerEnded;

		DateTime serverTime;
		DateTime lastRequestedTime;
		DateTime lastUpdatedTime;
		DateTime turnExpirationTime;
		string turnTimePlayerId;

		Routine turnTimeEndingRoutine;
		Routine turnTimerUpdateRoutine;

		public DateTime CurrentServerTime
		{
			get
			{
				return ToLocalTime(serverTime);
			}
		}

		public DateTime TurnExpirationTime
		{
			get
			{
				return turnExpirationTime;
			}
		}
		
		public TimeSpan RemainingTurnTime
		{
			get
			{
				// Deadline minus extrapolated server time. After termination resets the deadline
				// to default, this is a large negative span.
				return turnExpirationTime - CurrentServerTime;
			}
		}

		public event Action<TimeSpan> TurnTimerUpdated;

		public void Initialize(ServerStartupData serverData)
		{
			// Seeds the clock from startup data until the first reply to RequestUpdateTime
			// arrives.
			serverTime = default(DateTime).FromUnixTimestamp(serverData.TimerConfig.current);
			lastUpdatedTime = DateTime.Now;
			lastRequestedTime = DateTime.Now;

			RequestUpdateTime();
		}

		public void OnGameSceneStart()
		{
			MultiplayerService multiplayerService = ServiceLocator.Service<MultiplayerService>.Instance;

			multiplayerService.GetListener<ServerTimeListener>()
				.AddCallback(UpdateServerTime);
			multiplayerService.GetListener<MatchStartTimerListener>()
				.AddCallback(UpdateTurnTimer);
			multiplayerService.GetListener<MatchResumeTimerListener>()
				.AddCallback(UpdateTurnTimer);
			multiplayerService.GetListener<MatchTimerListener>()
				.AddCallback(UpdateTurnTimer);
			Client.IGameService gameService = ServiceLocator.Service<Client.IGameService>.Instance;
			gameService.OnGameInitializedEvent += OnGameInitialized;
			gameService.OnGameTerminatedEvent += OnGameTerminated;
		}

		void OnGameInitialized()
		{
			Debug.Log("<color=#ff0000>TIMER ROUTINE STARTED</color>");
			turnTimerUpdateRoutine = Routine.Update(() =>
			{
				TurnTimerUpdated.Dispatch(RemainingTurnTime);
			});
		}

		void OnGameTerminated()
		{
			Debug.Log("<color=#ff0000>TIMER ROUTINE STOPPED</color>");
			turnTimerUpdateRoutine.Stop();
			turnTimerUpdateRoutine = null;
			if (turnTimeEndingRoutine != null)
			{
				turnTimeEndingRoutine.Stop();
				turnTimeEndingRoutine = null;
			}
			// Assigning null drops every subscriber, so listeners must subscribe again for the
			// next game.
			TurnTimerUpdated = null;
			turnExpirationTime = default(DateTime);
		}

		void RequestUpdateTime()
		{
			lastRequestedTime = DateTime.Now;
			MultiplayerService multiplayerService = ServiceLocator.Service<MultiplayerService>.Instance;
			multiplayerService.SendServerTimeRequest();
		}

		void UpdateServerTime(DateTime serverTime)
		{
			lastUpdatedTime = DateTime.Now;
			this.serverTime = serverTime;

			// Logs the latest request's round trip in milliseconds.
			Debug.Log("[TimerService] time difference: " + (lastUpdatedTime - lastRequestedTime).TotalMilliseconds);
			Debug.Log("[TimerService] new server time: " + serverTime.ToString("hh:mm:ss"));
		}
		
		void UpdateTurnTimer(DateTime turnExpirationTime, string activePlayerId)
		{
			// A default deadline is ignored, keeping the previous deadline and routine.
			if(turnExpirationTime == default(DateTime))
			{
				return;
			}
			
			this.turnExpirationTime = turnExpirationTime;
			TurnTimerUpdated.Dispatch(RemainingTurnTime);
			// A new deadline cancels the pending ending routine, so at most one is scheduled.
			if (turnTimeEndingRoutine != null)
			{
				turnTimeEndingRoutine.Stop();
				turnTimeEndingRoutine = null;
			}
			// Event: local player turn is ending
			float turnEndingRoutineDuration = (float)RemainingTurnTime.TotalSeconds - 1;
			// The wait ends one second before the deadline: 30 s remaining gives a 29 s wait.
			turnTimeEndingRoutine = Routine.WaitForSeconds(turnEndingRoutineDuration);
			{
				UserDataService userData = ServiceLocator.Service<UserDataService>.Instance;
				// Only the local user's turns get the ended callback and a start or extend event.
				// It counts as an extend when the previous update was for the same player.
				if (activePlayerId == userData.UserData.UserID)
				{
					turnTimeEndingRoutine.OnFinishedEvent += () => LocalPlayerTimerEnded.Dispatch();
					(turnTimePlayerId == activePlayerId ? LocalPlayerTimerExtended : LocalPlayerTimerStarted).Dispatch();
				} // end if

				// Recorded for every player, so an opponent's turn in between makes the next local
				// update a start.
				turnTimePlayerId = activePlayerId;
			}
		}

		public DateTime ToLocalTime(DateTime serverTime)
		{
			// Server time received as 12:00:00 at local 09:00:00 reads 12:00:05 at local 09:00:05.
			return serverTime + ((DateTime.Now) - lastUpdatedTime);
		}

	}

}
