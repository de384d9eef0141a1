/*
 * Holds the client's connection settings as a Unity asset: a list of named server environments
 * with one selected by key, plus keep-alive and reconnect tuning. ObbetroClient loads it in Awake
 * and reads these fields from both the main thread and its socket and ping threads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Obbetro
{
	/// <summary>
	/// A settings asset loaded from Resources under "ObbetroConfig". Resources.Load returns null
	/// when no such asset exists.
	/// </summary>
	public class ObbetroConfig:ScriptableObject  {

		private const string RESOURCE_NAME = "ObbetroConfig";

		[SerializeField]
		private string currentEnvironment = string.Empty;

		public string CurrentEnvironment
		{
			get
			{
				return currentEnvironment;
			}
			set
			{
				currentEnvironment = value;
			}
		}

		[SerializeField]
		private List<ObbetroEnvironment> environments = new List<ObbetroEnvironment>();

		public List<ObbetroEnvironment> Environments
		{
			get
			{
				return environments;
			}
		}

		[Header("Environment")]
		[SerializeField]
		public bool AutoConnect = false;

		private ObbetroEnvironment cachedEnvironment;

		[Header("Keep-Alive")]

		[SerializeField]
		public float PingInterval = 25f;

		[SerializeField]
		public float PingTimeout = 60f;

		[Header("Reconnect")]

		[SerializeField]
		public float ReconnectMinDelay = 500f;

		[SerializeField]
		public int ReconnectMaxAttempts = 10;

		/// <summary>
		/// Zero leaves the delay uncapped, because the client only clamps when this is above zero.
		/// </summary>
		[SerializeField]
		public int ReconnectMaxDelay = 0;

		/// <summary>
		/// In milliseconds, but the client floors it to whole seconds, so 3000 waits up to 3 s.
		/// </summary>
		[SerializeField]
		public float ReconnectTimeout = 3000f;

		[SerializeField]
		public float DelayFactor = 2f;


		public ObbetroEnvironment GetCurrentEnvironment()
		{
			if (currentEnvironment == string.Empty)
			{
				currentEnvironment = "default";
			}

			// Every entry is checked with no early exit, so the last matching key wins. If none
			// match, the environment cached by an earlier call is returned, or null if none was
			// ever cached.
			for (int i = 0; i < environments.Count; i++)
			{
				if (environments[i].Key == currentEnvironment)
				{
					cachedEnvironment = environments[i];
				}
			}

			return cachedEnvironment;

		}

		public static ObbetroConfig ResourceLoadSettings()
		{
			return Resources.Load<ObbetroConfig>(RESOURCE_NAME);
		}
	}
}
