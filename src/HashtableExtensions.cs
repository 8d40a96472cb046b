using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Typed reads from a Hashtable; a missing key or a value that does not convert gives the default.
/// </summary>
public static class HashtableExtensions
{
	public static int intForKey(this Hashtable hash, string key, int def = 0)
	{
		return hash.valueForKey<int>(key, def);
	}

	public static float floatForKey(this Hashtable hash, string key, float def = 0f)
	{
		return hash.valueForKey<float>(key, def);
	}

	public static long longForKey(this Hashtable hash, string key, long def = 0L)
	{
		return hash.valueForKey<long>(key, def);
	}

	public static string strForKey(this Hashtable hash, string key, string def = "")
	{
		return hash.valueForKey<string>(key, def);
	}

	public static T valueForKey<T>(this Hashtable hash, string key, T def = default(T))
	{
		if (null == hash || null == key || !hash.ContainsKey(key)) {
			return def;
		}
		object val;
		if (convert(hash[key], typeof(T), out val)) {
			return (T)val;
		}
		return def;
	}

	// Numbers convert between int, long, float and enums; strings of numbers count as numbers.
	static bool convert(object src, Type type, out object dst)
	{
		dst = null;
		if (null == src) {
			return false;
		}
		if (type.IsInstanceOfType(src)) {
			dst = src;
			return true;
		}
		if (type == typeof(string)) {
			dst = Convert.ToString(src, CultureInfo.InvariantCulture);
			return true;
		}
		string str = src as string;
		if (type.IsEnum) {
			if (null != str) {
				// A name or a number, e.g. "white" or "0".
				try {
					dst = Enum.Parse(type, str.Trim(), true);
					return true;
				} catch (ArgumentException) {
					return false;
				}
			}
			if (!(src is IConvertible)) {
				return false;
			}
			dst = Enum.ToObject(type, Convert.ToInt64(src, CultureInfo.InvariantCulture));
			return true;
		}
		if (null != str) {
			double d;
			if (!double.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
				return false;
			}
			src = d;
		}
		if (!(src is IConvertible)) {
			return false;
		}
		try {
			// Integers take the whole part of a fraction, as a cast would.
			if ((src is float || src is double || src is decimal) && (type == typeof(int) || type == typeof(long))) {
				src = Math.Truncate(Convert.ToDouble(src, CultureInfo.InvariantCulture));
			}
			dst = Convert.ChangeType(src, type, CultureInfo.InvariantCulture);
			return true;
		} catch (Exception) {
			return false;
		}
	}
}
