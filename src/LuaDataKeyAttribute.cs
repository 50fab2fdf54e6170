using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Names the Lua column a property is read from, in rows of the Database tables.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class LuaDataKeyAttribute : Attribute
{
	public string key { get; set; }

	/// <summary>
	/// Sets each [LuaDataKey] property of target from the row's value under its key, converted to the property's type
	/// (numbers to int or float, strings, bools); a property whose key the row lacks keeps its value.
	/// </summary>
	public static void Fill(object target, ForUniLua.Table row)
	{
		foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			var attribute = property.GetCustomAttribute<LuaDataKeyAttribute>();
			if (attribute == null) continue;
			var value = row.GetValue(attribute.key);
			if (value == null) continue;
			property.SetValue(target, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
		}
	}
}
