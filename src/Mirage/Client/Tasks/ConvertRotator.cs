/*
 * Temporarily reparents a list of transforms under rootObject so they follow its animated
 * rotation. Once the animator finishes waitForState, each transform goes back under its saved
 * parent. While the component is enabled, Update notifies every collected IOnRotationChanged
 * listener each frame. Cleanup waits for the end of the frame, empties all three lists and then
 * sets triggerOnFinish on the animator.
 */
using UnityEngine;

using Promises;
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;

using System.Collections.Generic;

namespace Pelsara.Mirage.Client.Tasks
{
    public class ConvertRotator : MonoBehaviour
    {
		[SerializeField]
		private Transform rootObject = null;

		[SerializeField]
		[AnimatorState]
		private string waitForState = null;

		[SerializeField]
		[AnimatorParameter]
		private string triggerOnFinish = null;

        [SerializeField]
        private Animator animator = null;

		private List<Transform> transformList = null;
		private List<Transform> savedParentList = new List<Transform>();
		private List<IOnRotationChanged> rotationListeners = new List<IOnRotationChanged>();



        public IEnumerator SetParentForRotationAnimation(List<Transform> transformList)
		{
			Promise promise = new Promise();
			this.transformList = transformList;
			for (int i = 0; i < transformList.Count; i++)
			{
				// Parents are saved in the same order as transformList, so RestoreParents can
				// match them back by index.
				savedParentList.Add(transformList[i].parent);
				transformList[i].parent = rootObject;
				rotationListeners.AddRange(rootObject.GetComponentsInChildren<IOnRotationChanged>());
			}


            yield return animator.WaitForStateFinish(waitForState);
			yield return Routine.Start(RestoreParents());

			// By this point CleanUp has already emptied rotationListeners, so Update has nothing
			// left to notify.
			enabled = true;
		}

		void Update()
		{
			for (int i = 0; i < rotationListeners.Count; i++)
			{
				rotationListeners[i].OnRotationChanged();
			}
		}

		private IEnumerator RestoreParents()
		{
			for (int i = 0; i < transformList.Count; i++)
			{
				transformList[i].parent = savedParentList[i];
			}
			enabled = false;
			yield return Routine.Start(CleanUp());
		}

		private IEnumerator CleanUp()
		{
			yield return new WaitForEndOfFrame();
			transformList.Clear();
			savedParentList.Clear();
			rotationListeners.Clear();
            animator.SetTrigger(triggerOnFinish);
		}
    }
}
