/*
 * Shows a pooled ability icon and reports when its display time is over. Show hides the number
 * text, while ShowValue writes an integer into that text, shows it and plays the icon animation.
 * Both return Animate's promise, which settles after duration seconds, so a caller can chain
 * Despawn; Despawn calls Despawn on the PoolMember and resolves at once. PlayAbilityEffect starts
 * the particle effect only when one is assigned.
 */
using Pelsara.Pooling;
using Promises;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class EffectIcon : MonoBehaviour, IOnPool
    {
        [SerializeField]
        private GameObject spriteAnchor;
        [SerializeField]
        private TextMeshPro textMesh;
        [SerializeField]
        private string textSortingLayer;
        [SerializeField]
        private Animation iconAnimation;
        private DG.Tweening.Tween tween;
        [SerializeField]
        private ParticleSystem effect;
        [SerializeField]
        private float duration = 1f;

        public void OnPool()
        {
        }

        void Start()
        {
	        // An empty layer name leaves the text renderer on its current sorting layer.
	        if (textSortingLayer.Length > 0)
		        textMesh.renderer.sortingLayerName = textSortingLayer;
        }

        public IPromise Show()
        {
	        if (textMesh != null)
		        textMesh.gameObject.SetActive (false);

            return Animate();
        }

        public IPromise ShowValue(int value)
        {
            textMesh.text = value.ToString();
	        textMesh.gameObject.SetActive(true);
	        iconAnimation.Play();
            return Animate();
        }

        public void HideTextMesh()
        {
            textMesh.gameObject.SetActive(false);
        }

        public void PlayAbilityEffect()
        {
            if (effect != null)
                effect.Play();
        }

        private IPromise Animate()
        {
	        return Promise.RoutineWaitForSeconds (duration);
        }

	    internal IPromise Despawn()
	    {
		    GetComponent<PoolMember> ().Despawn ();
		    return Promise.Resolved ();
	    }
    }
}
