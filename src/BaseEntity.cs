using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Sfs2X.Entities.Data;

/// <summary>
/// Base of every data record. The public instance fields of the runtime type are filled from the
/// same-named keys of a server object or of a table row (a CSV row gives strings); values are
/// converted to the field's type. Static, const and readonly fields and fields that hold another
/// record or object (hero, item, pve...) are left alone; an absent key keeps the field's default.
/// </summary>
public class BaseEntity
{
	private static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

	public BaseEntity()
	{
	}

	public BaseEntity(ISFSObject dt)
	{
		ISFSObjectToBean(dt);
	}

	public BaseEntity(Hashtable hashtable)
	{
		HashtableToBean(hashtable);
	}

	/// <summary>
	/// Lookups that depend on the filled fields; the subclasses override it and call it themselves.
	/// </summary>
	public virtual void InitData()
	{
	}

	public void ISFSObjectToBean(ISFSObject dt)
	{
		if (dt != null)
		{
			Fill(delegate(string name) { return dt.ContainsKey(name) ? dt.GetClass(name) : null; });
		}
	}

	public void HashtableToBean(Hashtable hashtable)
	{
		if (hashtable != null)
		{
			Fill(delegate(string name) { return hashtable[name]; });
		}
	}

	// Each fillable field takes the value found under its name; none (null) leaves it as it is.
	private void Fill(Func<string, object> valueOf)
	{
		foreach (FieldInfo field in GetFields(GetType()))
		{
			SetField(field, valueOf(field.Name));
		}
	}

	/// <summary>
	/// Copies every public instance field that the other record also has (references such as hero
	/// are copied as they are).
	/// </summary>
	public void CopyFrom(BaseEntity other)
	{
		if (other == null)
		{
			return;
		}
		Type otherType = other.GetType();
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.IsInitOnly)
			{
				continue;
			}
			FieldInfo from = otherType == GetType() ? field : otherType.GetField(field.Name, BindingFlags.Public | BindingFlags.Instance);
			if (from != null && field.FieldType.IsAssignableFrom(from.FieldType))
			{
				field.SetValue(this, from.GetValue(other));
			}
		}
	}

	/// <summary>
	/// The fields that filling may set: public, instance, writable, of a value, string or array type.
	/// </summary>
	private static FieldInfo[] GetFields(Type type)
	{
		FieldInfo[] fields;
		lock (fieldCache)
		{
			if (fieldCache.TryGetValue(type, out fields))
			{
				return fields;
			}
		}
		List<FieldInfo> list = new List<FieldInfo>();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.IsInitOnly || field.IsLiteral)
			{
				continue;
			}
			Type t = field.FieldType;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t.IsArray
				|| t == typeof(ISFSObject) || t == typeof(ISFSArray))
			{
				list.Add(field);
			}
		}
		fields = list.ToArray();
		lock (fieldCache)
		{
			fieldCache[type] = fields;
		}
		return fields;
	}

	private void SetField(FieldInfo field, object value)
	{
		if (value == null)
		{
			return;
		}
		Type t = field.FieldType;
		if (t.IsInstanceOfType(value))
		{
			field.SetValue(this, value);
			return;
		}
		object converted;
		if (TryConvert(value, t, out converted))
		{
			field.SetValue(this, converted);
		}
	}

	/// <summary>
	/// Converts between the numeric kinds, bool and text. Text that is not a number (or is empty)
	/// leaves the field as it was; a fractional number given to an integer field is cut.
	/// </summary>
	public static bool TryConvert(object value, Type t, out object result)
	{
		result = null;
		if (t == typeof(string))
		{
			if (!(value is IConvertible))
			{
				return false;
			}
			result = Convert.ToString(value, CultureInfo.InvariantCulture);
			return true;
		}
		if (!(t.IsPrimitive || t.IsEnum || t == typeof(decimal)))
		{
			return false;
		}
		Type target = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
		try
		{
			string text = value as string;
			if (text != null)
			{
				text = text.Trim();
				if (target == typeof(bool))
				{
					if (text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
					{
						result = true;
						return true;
					}
					if (text == "0" || text == string.Empty || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
					{
						result = false;
						return true;
					}
					return false;
				}
				if (target == typeof(char))
				{
					if (text.Length == 0)
					{
						return false;
					}
					result = text[0];
					return true;
				}
				double d;
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return false;
				}
				long l;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
				{
					value = l;
				}
				else
				{
					value = d;
				}
			}
			if (value is bool && target != typeof(bool))
			{
				value = (bool)value ? 1 : 0;
			}
			if (IsIntegral(target) && (value is double || value is float || value is decimal))
			{
				value = Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			object v = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			result = t.IsEnum ? Enum.ToObject(t, v) : v;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	private static bool IsIntegral(Type t)
	{
		return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
			|| t == typeof(sbyte) || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort);
	}
}
