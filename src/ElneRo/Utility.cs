using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace ElneRo
{
	/// <summary>
	/// Small helpers shared by every screen: child lookups by path, loose conversions of untyped
	/// values, colours, timestamps, reflection access to fields and named countdowns.
	/// </summary>
	public static class Utility
	{
		/// <summary> End times of the named countdowns, in Time.realtimeSinceStartup seconds </summary>
		private static Dictionary<string, double> s_TimerEnds = new Dictionary<string, double>();

		#region Child Lookups

		/// <summary>
		/// The component on the child found by path ("Mask/Mask_Image"); default when the child or the
		/// component is missing.
		/// </summary>
		public static T GetComponent<T>(this GameObject parent, string childPath)
		{
			return parent == null ? default(T) : GetComponent<T>(parent.transform, childPath);
		}

		public static T GetComponent<T>(Component root, string childPath)
		{
			if (root == null)
			{
				return default(T);
			}

			Transform child = root.transform.Find(childPath);
			return child == null ? default(T) : child.gameObject.GetComponent<T>();
		}

		public static GameObject GetGameObject(GameObject parent, string childPath)
		{
			if (parent == null)
			{
				return null;
			}

			Transform child = parent.transform.Find(childPath);
			return child == null ? null : child.gameObject;
		}

		#endregion

		#region Conversions

		public static string LoadString(this object value, string defaultValue = "")
		{
			return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Numbers, enums and numeric text give their int value; anything unparsable gives the default.
		/// </summary>
		public static int LoadInt(object value, int defaultValue = 0)
		{
			double result;
			if (!TryLoadDouble(value, out result))
			{
				return defaultValue;
			}
			return (int)result;
		}

		public static float LoadFloat(object value)
		{
			double result;
			return TryLoadDouble(value, out result) ? (float)result : 0f;
		}

		/// <summary>
		/// Booleans as they are, "true"/"false" text, and numbers (non-zero is true).
		/// </summary>
		public static bool LoadBool(this object value)
		{
			if (value is bool)
			{
				return (bool)value;
			}

			bool parsed;
			if (value is string && bool.TryParse((string)value, out parsed))
			{
				return parsed;
			}

			double number;
			return TryLoadDouble(value, out number) && number != 0;
		}

		private static bool TryLoadDouble(object value, out double result)
		{
			result = 0;
			if (value == null)
			{
				return false;
			}
			if (value is Enum)
			{
				result = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				return true;
			}
			if (value is string)
			{
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			}
			if (value is IConvertible)
			{
				try
				{
					result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		public static bool StringCheck(this string s)
		{
			return !string.IsNullOrEmpty(s);
		}

		#endregion

		#region Colours

		/// <summary>
		/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
		/// </summary>
		public static Color HexToColor(string hex)
		{
			hex = hex.TrimStart('#');
			byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
			byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		/// <summary>
		/// Sets the alpha of every graphic on t and under it; graphics on objects named in childNames
		/// keep theirs.
		/// </summary>
		public static void SetAlpha(this Transform t, float alpha, List<string> childNames = null)
		{
			if (t == null)
			{
				return;
			}

			foreach (Graphic graphic in t.GetComponentsInChildren<Graphic>(true))
			{
				if (childNames != null && childNames.Contains(graphic.gameObject.name))
				{
					continue;
				}
				Color color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}

		/// <summary>
		/// Tints every graphic on t and under it; each keeps its own alpha.
		/// </summary>
		public static void SetColor(this Transform t, Color color)
		{
			if (t == null)
			{
				return;
			}

			foreach (Graphic graphic in t.GetComponentsInChildren<Graphic>(true))
			{
				graphic.color = new Color(color.r, color.g, color.b, graphic.color.a);
			}
		}

		#endregion

		#region Time

		/// <summary>
		/// Epoch seconds of a local DateTime.
		/// </summary>
		public static long GetTimestamp(DateTime time)
		{
			return new DateTimeOffset(time).ToUnixTimeSeconds();
		}

		public static long GetUtcTimestamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Epoch seconds to a local DateTime.
		/// </summary>
		public static DateTime ReturnTimestamp(long epochSeconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(epochSeconds).LocalDateTime;
		}

		/// <summary>
		/// Starts or restarts the countdown of that name.
		/// </summary>
		public static void ScheduleTimer(string timerKey, float seconds)
		{
			s_TimerEnds[timerKey] = Time.realtimeSinceStartup + seconds;
		}

		/// <summary>
		/// Seconds left on the countdown of that name; 0 when it has ended or was never started.
		/// </summary>
		public static double GetTimerInterval(string timerKey)
		{
			double end;
			if (!s_TimerEnds.TryGetValue(timerKey, out end))
			{
				return 0;
			}
			return Math.Max(0, end - Time.realtimeSinceStartup);
		}

		public static TimeSpan GetCountdownTimeSpan(double seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}

		#endregion

		#region Reflection

		/// <summary>
		/// Reads the field (or property) of that name and converts it to T.
		/// </summary>
		public static T GetValue<T>(object target, string fieldName)
		{
			Type type = target.GetType();
			FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			object value = field != null ? field.GetValue(target) : type.GetProperty(fieldName).GetValue(target);
			return (T)ConvertTo(value, typeof(T));
		}

		/// <summary>
		/// Writes the field (or property) of that name, converting the value to its type.
		/// </summary>
		public static void SetValue(object target, string fieldName, object value)
		{
			Type type = target.GetType();
			FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (field != null)
			{
				field.SetValue(target, ConvertTo(value, field.FieldType));
			}
			else
			{
				PropertyInfo property = type.GetProperty(fieldName);
				property.SetValue(target, ConvertTo(value, property.PropertyType));
			}
		}

		/// <summary>
		/// Plain conversion for IConvertible values; otherwise an implicit operator of either type.
		/// </summary>
		private static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (typeof(IConvertible).IsAssignableFrom(type) && value is IConvertible)
			{
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name == "op_Implicit" && method.ReturnType == type && parameters.Length == 1 && value is IConvertible)
				{
					return method.Invoke(null, new object[] { Convert.ChangeType(value, parameters[0].ParameterType, CultureInfo.InvariantCulture) });
				}
			}
			foreach (MethodInfo method in value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (method.Name == "op_Implicit" && method.ReturnType == type)
				{
					return method.Invoke(null, new object[] { value });
				}
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		#endregion

		public static void DebugLog(string message)
		{
			Debug.Log(message);
		}
	}
}
