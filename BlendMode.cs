/*
 * Lists blend modes, each with an explicit value; Copy is 0.
 */
using UnityEngine;

public enum BlendMode
{
	Copy,
	Blend = 5,
	MultiplyDouble = 2,
	Multiply = 1,
	AddSmoooth = 4,
	Add = 3,
}
