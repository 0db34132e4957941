// Stand-in for NGUI's DoNotObfuscateNGUI attribute: a marker on NGUI types (used by src/AnimationOrTween); does nothing.
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
public class DoNotObfuscateNGUI : Attribute { }
