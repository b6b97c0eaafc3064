// Stand-in for Boo's runtime helper Boo.Lang.Runtime.RuntimeServices: not Boo, only the two calls
// that CardScript makes.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>
		/// A boxed float, int or double as a float.
		/// </summary>
		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		public static bool EqualityOperator(object lhs, object rhs) => Equals(lhs, rhs);
	}
}
