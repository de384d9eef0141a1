/*
 * MonoBehaviour that holds a WindowManager reference assigned in the inspector.
 */
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
	public class GameWindowManagerCheck : MonoBehaviour
	{
		[SerializeField]
		private WindowManager gameWindowManager;

		private void Start()
		{
		}
	}
}
