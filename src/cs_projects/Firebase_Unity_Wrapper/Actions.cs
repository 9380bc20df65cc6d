/*
 * Declares a parameterless void Action and a two-argument generic void Action.
 */
using System;

public delegate void Action ();
public delegate void Action <in T1, in T2> (T1 arg1, T2 arg2);
