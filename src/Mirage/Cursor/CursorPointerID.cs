/*
 * Cursor entry in the framework's enum asset system, pairing a cursor texture with an anchored
 * position. Static accessors fetch the CursorPointerIDs registry and three known entries by fixed
 * identifier strings. Each one is cached once found.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Cursor
{
    public class CursorPointerID : EnumItem
    {
        [SerializeField]
        Texture2D cursor;

        [SerializeField]
        Vector2 anchoredPosition;

        static CursorPointerIDs values;
        static CursorPointerID pointer;
        static CursorPointerID arrowRight;
        static CursorPointerID arrowLeft;

        public Texture2D Cursor
        {
            get { return cursor; }
        }

        public Vector2 AnchoredPosition
        {
            get { return anchoredPosition; }
        }

        public static CursorPointerIDs Values
        {
            get
            {
                // Retries the registry lookup on every access until it returns non-null, then
                // keeps that result.
                if (values == null)
                {
                    values = (CursorPointerIDs)EnumRegistry.GetEnum("5265cacb5ae56174db22f4e2cf8e1c4c");
                }

                return values;
            }
        }

        public static CursorPointerID Pointer
        {
            get
            {
                // If the registry is missing, or lacks the entry, this stays null and is looked up
                // again on the next access. ArrowRight and ArrowLeft below follow the same
                // pattern.
                if (pointer == null && Values != null)
                {
                    pointer = (CursorPointerID)Values.GetEnumItem("0d37a572ccb820642834a178d6303c7b");
                }

                return pointer;
            }
        }

        public static CursorPointerID ArrowRight
        {
            get
            {
                if (arrowRight == null && Values != null)
                {
                    arrowRight = (CursorPointerID)Values.GetEnumItem("7fb6cdb56ab4cb447a3c5e698c2ab9eb");
                }

                return arrowRight;
            }
        }

        public static CursorPointerID ArrowLeft
        {
            get
            {
                if (arrowLeft == null && Values != null)
                {
                    arrowLeft = (CursorPointerID)Values.GetEnumItem("893a26e32110efd4885a5d1e57616c42");
                }

                return arrowLeft;
            }
        }
    }
}
