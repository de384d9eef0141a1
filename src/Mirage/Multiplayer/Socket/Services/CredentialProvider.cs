/*
 * Supplies login credentials asynchronously: GetCredentials returns a promise at once, and a
 * routine fills it once social sign-in has settled. The routine waits up to 10 seconds for the
 * game-activities provider to stop authenticating, then loads the stored credentials for the
 * current client settings. If the player is not signed in, or the game runs in the editor, the
 * stored credentials are used as they are, refreshing only the access token when they already name
 * a service. Otherwise the service id, user id and token come from the provider. Both paths
 * resolve the promise and neither rejects it.
 */
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.External;
using Pelsara.Mirage.GameActivities;
using Pelsara.Pangaea.Client;
using UnityEngine;
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Framework.Routines;
using Pelsara.Framework.Time;
using Promises;

namespace Pelsara.Mirage.Multiplayer.Socket.Services
{
	public static class CredentialProvider
	{
		private static ServiceReference<IGameActivitiesProvider> gameActivitiesProvider;
		private static ServiceReference<IPangaeaClient> pangaeaService;

		public static IPromise<LoginCredentials> GetCredentials()
		{
			var loginPromise = new Promise<LoginCredentials>();
			
			Routine.Start(WaitingForLogin(loginPromise));

			return loginPromise;
		}

		private static IEnumerator WaitingForLogin(Promise<LoginCredentials> loginPromise)
		{
			Debug.Log("[SOCIAL] Start login");
			var socialLoginTimeout = Timer.StartTimer(10.0f);
			// Checked once per frame; if sign-in ends after 3 s, the wait stops then rather than
			// at 10 s.
			while (gameActivitiesProvider.Reference.IsAuthenticating && !socialLoginTimeout.IsFinished)
			{
				yield return null;
			}

			if (socialLoginTimeout.IsFinished)
			{
				Debug.Log("[SOCIAL] Login timed out");
			}
			
			var loginCredentials = CredentialStoreFactory.GetStore().GetLoginCredentials(pangaeaService.Reference.Settings);
			if (!gameActivitiesProvider.Reference.IsLoggedIn || Application.isEditor)
			{
				Debug.Log("[SOCIAL] Login failed within " + socialLoginTimeout.CurrentTime + " seconds");
				
				if(!string.IsNullOrEmpty(loginCredentials.service.serviceId))
					loginCredentials.service.ServiceAccessToken = gameActivitiesProvider.Reference.GetServiceAccessToken(loginCredentials);
				
				loginPromise.Resolve(loginCredentials);
				yield break;
			}
            
			Debug.Log("[SOCIAL] Login succesfull within " + socialLoginTimeout.CurrentTime + " seconds");

            loginCredentials.service.serviceId = gameActivitiesProvider.Reference.GetServiceId();
            loginCredentials.service.serviceUserId = gameActivitiesProvider.Reference.GetUserId();
			loginCredentials.service.ServiceAccessToken = gameActivitiesProvider.Reference.GetServiceAccessToken(loginCredentials);
            
			loginPromise.Resolve(loginCredentials);
		}
	}
}
