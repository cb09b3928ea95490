/*
 * Attribute holding an optional AudioMixer plus an expected return type and parameter types, where
 * null arguments become void and an empty array.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class MixerAttribute : PropertyAttribute
{
    public Type returnType;
    public Type[] paramTypes;
    
    public AudioMixer audioMixer;
    
    public MixerAttribute(Type returnType = null, params Type[] paramTypes)
    {
        this.returnType = returnType != null ? returnType : typeof(void);
        this.paramTypes = paramTypes != null ? paramTypes : new Type[0];
    }
}
