/*
 * On spawn, puts the scaler back at its local origin and tweens its local X to scaleRange.y. Then,
 * totalTime minus scaleTime later, it tweens back to scaleRange.x. With totalTime 2 and scaleTime
 * 0.5, it moves out during 0–0.5 s and back during 1.5–2 s.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class ManaScaler : MonoBehaviour, IOnSpawn
    {
        [SerializeField]
        private Transform scaler;
        [SerializeField]
        private float scaleTime;
        [SerializeField]
        private float totalTime;
        [SerializeField]
        private Vector2 scaleRange;

        public void OnSpawn()
        {
            scaler.transform.localPosition = Vector3.zero;
            UpScale();
            Routine.WaitForSeconds(totalTime - scaleTime, DownScale);
        }

        private void UpScale()
        {
            scaler.transform.DOLocalMoveX(scaleRange.y, scaleTime);
        }
        
        private void DownScale()
        {
            scaler.transform.DOLocalMoveX(scaleRange.x, scaleTime);
        }
    }
}
