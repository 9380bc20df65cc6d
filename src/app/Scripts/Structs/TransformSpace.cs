/*
 * Three transform spaces; Local is zero and so the default.
 */
using UnityEngine;

public enum TransformSpace
{
	Local,
	Parent,
	World,
}
