/*
 * Faction helpers: any non-neutral side other than one's own is hostile, and each side maps to a
 * display color.
 */
using UnityEngine;

using System.Runtime.CompilerServices;

public static class AITools   {
	public static bool IsHostile(AISide ship1, AISide target) {
		// A Neutral ship therefore treats every non-neutral side as hostile.
		if (target==AISide.Neutral) return false;
		return (ship1!=target);
	}

	public static Color GetColor(AISide side) {
		switch(side) {
		case AISide.Neutral : return Color.white;
		case AISide.Red : return Color.red;
		case AISide.Blue : return Color.blue;
		case AISide.Green : return Color.green;
		}
		// Any side not listed falls back to yellow.
		return Color.yellow;
	}
}
