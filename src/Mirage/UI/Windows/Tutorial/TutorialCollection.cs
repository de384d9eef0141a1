/*
 * Wraps a serialized array of per-orientation entries whose indexer returns each entry's tutorial
 * for the current orientation; the empty base class is a non-generic parent for every closed form.
 */
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
  [System.Serializable]
  public class TutorialCollectionBase { }

  [System.Serializable]
  public class TutorialCollection<T, U> : TutorialCollectionBase where T : TutorialBase where U : OrientationTutorials<T>
  {
    [SerializeField]
    U[] collection;

    public int Length { get { return collection.Length; } }

    public T this[int index]
    {
      // The orientation is resolved on every read, not stored.
      get { return collection[index].GetTutorialForCurrentOrientation(); }
    }
  }
}
