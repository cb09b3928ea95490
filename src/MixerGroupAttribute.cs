/*
 * Attribute holding an optional AudioMixerGroup plus an expected return type and parameter types,
 * where null arguments become void and an empty array.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class MixerGroupAttribute : PropertyAttribute
{
    public Type returnType;
    public Type[] paramTypes;
    
    public AudioMixerGroup audioMixerGroup;
    
    public MixerGroupAttribute(Type returnType = null, params Type[] paramTypes)
    {
        this.returnType = returnType != null ? returnType : typeof(void);
        this.paramTypes = paramTypes != null ? paramTypes : new Type[0];
    }
}
