/*
 * Attribute holding an optional audio clip plus an expected return type and parameter types, where
 * null arguments become void and an empty array.
 */
using System;
using UnityEngine;

public class AudioAttribute : PropertyAttribute
{
    public Type returnType;
    public Type[] paramTypes;
    
    public AudioClip audioClip;
    
    public AudioAttribute(Type returnType = null, params Type[] paramTypes)
    {
        this.returnType = returnType != null ? returnType : typeof(void);
        this.paramTypes = paramTypes != null ? paramTypes : new Type[0];
    }

}
