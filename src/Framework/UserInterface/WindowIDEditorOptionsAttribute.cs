/*
 * Marks a property with one editor option, CanShowAsReference, which is true by default and can be
 * set to false where the attribute is applied.
 */
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// Only properties can carry it, and each property at most once; it is declared inheritable to
	/// overriding members.
	/// </summary>
	[System.AttributeUsage( System.AttributeTargets.Property, AllowMultiple = false, Inherited = true )]
	public class WindowIDEditorOptionsAttribute : System.Attribute
	{
		// -------------------------------------------------------------------------
		// Variables
		// -------------------------------------------------------------------------

		private bool canShowAsReference = true;

		// -------------------------------------------------------------------------
		// Constructors
		// -------------------------------------------------------------------------

		public WindowIDEditorOptionsAttribute()
		{

		}

		// -------------------------------------------------------------------------
		// Properties
		// -------------------------------------------------------------------------

		public bool CanShowAsReference
		{
			get
			{
				return this.canShowAsReference;
			}
			set
			{
				// Set only through the named argument in the attribute usage, for example
				// WindowIDEditorOptions(CanShowAsReference = false).
				this.canShowAsReference = value;
			}
		}

	}
}
