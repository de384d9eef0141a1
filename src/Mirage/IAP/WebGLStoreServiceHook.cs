using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Pelsara.Mirage.IAP
{
	public class WebGLStoreServiceHook : MonoBehaviour
	{
#if UNITY_WEBGL && !UNITY_EDITOR
		[DllImport("__Internal")]
		private static extern void KongPurchaseInit(string myName);

		[DllImport("__Internal")]
		private static extern void KongPurchase(string id);
#else
		private static void KongPurchaseInit(string myName)
		{
		}

		private static void KongPurchase(string id)
		{
		}
#endif

		public event Action<bool, string> OnPurchaseCompleted;

		public void Initialize()
		{
			KongPurchaseInit(this.gameObject.name);
		}

		public void DoPurchase(string json)
		{
			KongPurchase(json);
		}
	}
}
