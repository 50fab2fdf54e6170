/*
 * ToBytes and ToObject each wrap a memory stream and pass the root object to WriteFields or
 * ReadFields. Those walk Fields and hand each field's type, value and FixedString attribute to
 * Write or Read, which recurse into arrays and nested classes. The bytes hold no type or field
 * names, so ToObject needs a target with the same type and fields that ToBytes was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Haunted;

namespace ObjectConvert
{
	/// <summary>
	/// Turns an object's instance fields, in declaration order (base class first), into bytes and
	/// back. Field types: int, float, bool, string ([FixedString(n)] gives exactly n bytes, otherwise
	/// a length then the bytes), Haunted.Flags (its count then one bit per flag), arrays of these or
	/// of classes, and classes made of these. Reading fills the target's existing Flags and arrays in
	/// place when their sizes match, so objects that hold them keep seeing the loaded values.
	/// </summary>
	public static class Converter
	{
		public static byte[] ToBytes(object source)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
					WriteFields(writer, source);
				}
				return stream.ToArray();
			}
		}

		public static void ToObject(object target, byte[] bytes)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
			{
				ReadFields(reader, target);
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			// Inserting each type at the front puts base classes first; fields marked
			// NonSerialized are skipped both ways, so reading leaves them untouched.
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
			return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(f => !f.IsDefined(typeof(NonSerializedAttribute)))
				.OrderBy(f => f.MetadataToken));
		}

		static void WriteFields(BinaryWriter w, object o)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
				Write(w, f.FieldType, f.GetValue(o), f.GetCustomAttribute<FixedStringAttribute>());
		}

		static void ReadFields(BinaryReader r, object o)
		{
			// The current value goes to Read so that existing Flags, arrays and class instances
			// are filled rather than replaced.
			foreach (FieldInfo f in Fields(o.GetType()))
				f.SetValue(o, Read(r, f.FieldType, f.GetValue(o), f.GetCustomAttribute<FixedStringAttribute>()));
		}

		static void Write(BinaryWriter w, Type type, object value, FixedStringAttribute fixed_string)
		{
			if (type == typeof(int)) w.Write((int)value);
			else if (type == typeof(float)) w.Write((float)value);
			else if (type == typeof(bool)) w.Write((bool)value);
			else if (type == typeof(string)) WriteString(w, (string)value, fixed_string);
			else if (type == typeof(Flags))
			{
				Flags flags = (Flags)value;
				// One byte holds eight flags, rounded up: 10 flags give (10 + 7) / 8 = 2 bytes,
				// and flag 9 sets bit 1 of the second byte.
				byte[] bits = new byte[(flags.count + 7) / 8];
				for (int i = 0; i < flags.count; i++) if (flags[i]) bits[i / 8] |= (byte)(1 << (i % 8));
				w.Write(flags.count);
				w.Write(bits);
			}
			else if (type.IsArray)
			{
				Array array = (Array)value;
				w.Write(array.Length);
				// The field's FixedString attribute passes to every element, so it fixes the size
				// of each string in a string array.
				foreach (object item in array) Write(w, type.GetElementType(), item, fixed_string);
			}
			else if (type.IsClass && value != null) WriteFields(w, value);
			else throw new NotSupportedException("ObjectConvert cannot store a " + type + (value == null ? " that is null" : ""));
		}

		static object Read(BinaryReader r, Type type, object current, FixedStringAttribute fixed_string)
		{
			if (type == typeof(int)) return r.ReadInt32();
			if (type == typeof(float)) return r.ReadSingle();
			if (type == typeof(bool)) return r.ReadBoolean();
			if (type == typeof(string)) return ReadString(r, fixed_string);
			if (type == typeof(Flags))
			{
				int count = r.ReadInt32();
				byte[] bits = r.ReadBytes((count + 7) / 8);
				// When the current Flags has a different count, only the first min(count,
				// flags.count) flags are set and the rest keep their values; every stored byte is
				// still read, so the stream stays in step.
				Flags flags = current as Flags ?? new Flags(count);
				for (int i = 0; i < Math.Min(count, flags.count); i++) flags[i] = (bits[i / 8] & (1 << (i % 8))) != 0;
				return flags;
			}
			if (type.IsArray)
			{
				int length = r.ReadInt32();
				Array array = current as Array;
				if (array == null || array.Length != length) array = Array.CreateInstance(type.GetElementType(), length);
				for (int i = 0; i < length; i++) array.SetValue(Read(r, type.GetElementType(), array.GetValue(i), fixed_string), i);
				return array;
			}
			if (type.IsClass)
			{
				// The true argument lets Activator use a non-public parameterless constructor,
				// such as Character's private one for loading.
				object o = current ?? Activator.CreateInstance(type, true);
				ReadFields(r, o);
				return o;
			}
			throw new NotSupportedException("ObjectConvert cannot read a " + type);
		}

		static void WriteString(BinaryWriter w, string s, FixedStringAttribute fixed_string)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s ?? "");
			if (fixed_string == null)
			{
				w.Write(bytes.Length);
				w.Write(bytes);
				return;
			}
			// Cut on a character boundary (not inside a UTF-8 sequence), then pad with zeros.
			int length = Math.Min(bytes.Length, fixed_string.length);
			while (length < bytes.Length && length > 0 && (bytes[length] & 0xC0) == 0x80) length--;
			byte[] field = new byte[fixed_string.length];
			Array.Copy(bytes, field, length);
			w.Write(field);
		}

		static string ReadString(BinaryReader r, FixedStringAttribute fixed_string)
		{
			byte[] bytes = r.ReadBytes(fixed_string == null ? r.ReadInt32() : fixed_string.length);
			// A fixed field ends at its first zero byte, or uses all of its bytes when the text
			// filled it exactly.
			int end = fixed_string == null ? bytes.Length : Array.IndexOf(bytes, (byte)0);
			return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
		}
	}
}
