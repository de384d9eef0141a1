/*
 * Inspector property attribute whose constructor sets one Type in the public TypeRestriction
 * field.
 */
using System;
using UnityEngine;

public class RestrictScriptReferenceAttribute : PropertyAttribute
{
    public Type TypeRestriction;

    public RestrictScriptReferenceAttribute(Type typeRescriction)
    {
        TypeRestriction = typeRescriction;
    }
}
