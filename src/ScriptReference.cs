/*
 * Serializable reference to a type by name, resolved the first time it is needed and then cached.
 */
using System;
using UnityEngine;

[Serializable]
public class ScriptReference
{
	[SerializeField]
	private string monoScriptGuid;
	[SerializeField]
	protected string typeName;

	private Type type = null;

	public Type Type
	{
		get
		{
            // A name that does not resolve gives null, which is not cached, so the lookup repeats
            // on the next access.
            if (type == null)
            {
                type = Type.GetType(typeName);
            }

			return type;
		}
	}
}
