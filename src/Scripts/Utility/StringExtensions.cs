/*
 * Converts strings to numbers, vectors and colours with the invariant culture, so '.' is always
 * the decimal point. A failed parse returns the type's default (0, a zero vector, or a transparent
 * black colour) or, when strict is true, throws FormatException.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class StringExtensions {
	public static int ToInteger(this string value, bool strict = false) {
		int result;
		// NumberStyles.Integer allows surrounding spaces and a sign but no thousands separator, so
		// "1,000" and null both give 0.
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			return result;
		return Invalid<int>(value, strict);
	}

	public static float ToFloat(this string value, bool strict = false) {
		float result;
		if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			return result;
		return Invalid<float>(value, strict);
	}

	public static string FormatWith(this string format, params object[] args) {
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}

	public static bool IsNullOrEmpty(this string value) {
		return string.IsNullOrEmpty(value);
	}

	public static bool IsBlank(this string value) {
		return string.IsNullOrWhiteSpace(value);
	}

	public static bool IsPresent(this string value) {
		// True only for text that holds something other than whitespace; null, empty and all-space
		// strings give false.
		return !value.IsBlank();
	}

	public static Vector2 AsVector2(this string value) {
		float[] parts;
		// AsVector2 has no strict flag, so bad input always gives Vector2.zero.
		if (TryParseFloats(value, 2, 2, out parts))
			return new Vector2(parts[0], parts[1]);
		return Invalid<Vector2>(value, false);
	}

	public static Vector3 AsVector3(this string value, bool strict = false) {
		float[] parts;
		// Takes two or three comma-separated numbers: "1, 2" gives (1, 2, 0), while one part or
		// four parts fail.
		if (TryParseFloats(value, 2, 3, out parts))
			return new Vector3(parts[0], parts[1], parts.Length > 2 ? parts[2] : 0);
		return Invalid<Vector3>(value, strict);
	}

	public static Color AsColor(this string value, bool strict = false) {
		var text = value == null ? "" : value.Trim();
		uint rgba;
		// Accepts #RRGGBB or #RRGGBBAA after trimming. The six-digit form gets an opaque alpha
		// byte, so #FF8000 becomes 0xFF8000FF, which is about (1, 0.502, 0, 1).
		if (text.StartsWith("#") && (text.Length == 7 || text.Length == 9) &&
			uint.TryParse(text.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba)) {
			if (text.Length == 7)
				rgba = (rgba << 8) | 0xFF;
			return new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
		}
		return Invalid<Color>(value, strict);
	}

	private static bool TryParseFloats(string value, int min, int max, out float[] result) {
		result = null;
		if (value == null)
			return false;
		var parts = value.Split(',');
		// Splitting keeps empty parts, so "1,,2" has three parts and fails on the empty one.
		if (parts.Length < min || parts.Length > max)
			return false;
		result = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
				return false;
		}
		return true;
	}

	private static T Invalid<T>(string value, bool strict) {
		if (strict)
			throw new FormatException("'{0}' is not a valid {1}".FormatWith(value, typeof(T).Name));
		return default(T);
	}
}
