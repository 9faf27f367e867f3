/*
 * Conversion helpers between strings, enums, directions, orientations and vectors, used by the
 * input code.
 */
using UnityEngine;
using System;
using System.Linq;

namespace RalroLix.Helpers
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Parsing is case-sensitive and throws for a name that is not a member of T.
		/// </summary>
		public static T ToEnum<T>(this string value)
		{
			return (T)Enum.Parse(typeof(T), value, false);
		}
		public static bool CheckEnum<TEnum> (this string txt, params TEnum[] values){
			// Any enum type can be passed, and the parse result is compared by value.
			TEnum converted = txt.ToEnum<TEnum>(); 
			return (values.Contains(converted)); 
		}
		public static Orientation ToOrientation(this Direction direction)
		{
			return (direction == Direction.left || direction == Direction.right) ? Orientation.horizontal :
				(direction == Direction.up || direction == Direction.down) ? Orientation.vertical : Orientation.none;
		}
		public static Vector2 ToVector2(this Direction direction){
			return (direction == Direction.up) ? Vector2.up : (direction == Direction.down) ? Vector2.down : (direction == Direction.left) ? Vector2.left : (direction == Direction.right) ? Vector2.right : Vector2.zero;
		}
		/// <summary>
		/// A positive delta gives right when horizontal and up for any other orientation, a
		/// negative one gives left or down, and exactly zero gives none. For example, horizontal
		/// with -3.5 gives left.
		/// </summary>
		public static Direction DirectionFromDelta(this Orientation orientation, float delta){
			return (delta > 0f) ? (orientation == Orientation.horizontal) ? Direction.right : Direction.up :
				(delta < 0f) ? (orientation == Orientation.horizontal) ? Direction.left : Direction.down : Direction.none;
		}
		/// <summary>
		/// none, and any value other than the four directions, maps to none.
		/// </summary>
		public static Direction Invert(this Direction direction){
			return (direction == Direction.up) ? Direction.down : (direction == Direction.down) ? Direction.up :
				(direction == Direction.left) ? Direction.right : (direction == Direction.right) ? Direction.left : Direction.none;
		}

	}
}
