/*
 * Plays a random sound from onDragSound whenever the DragSelector on the same object raises its
 * select event, so every slot change is audible.
 */
using Pelsara.Framework.Audio;
using UnityEngine;

[RequireComponent(typeof(DragSelector))]
public class DragSelectorPlayAudio : MonoBehaviour
{
    private DragSelector dragSelector;

    [SerializeField]
    private AudioGroup onDragSound;

    void Awake()
    {
        dragSelector = GetComponent<DragSelector>();

        dragSelector.OnSelectItemEvent += PlayAudio;
    }

    private void PlayAudio(int i)
    {
        if (onDragSound != null)
        {
            onDragSound.PlayRandom();
        }
    }
}
