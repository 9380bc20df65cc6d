/*
 * Five-value direction enum; None is zero, so default(enNapr) is None.
 */
using UnityEngine;

public enum enNapr
{
	 None
	,Left
	,Right
	,Up
	,Down
}
