using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// An event wired in the inspector. Each entry sends its message to a target object, or to the
// sender's event source of the given name, with an optional argument: a constant string or
// object, or the value of a field or property of the sender.
[Serializable]
public class PKEvent
{
	[Serializable]
	public class Entry
	{
		public GameObject target;
		public string source;
		public string message;
		public string argument;
		public UnityEngine.Object argumentObject;
		public string argumentMember;
	}

	public List<Entry> entries = new List<Entry>();

	public void Exec(MonoBehaviour sender)
	{
		foreach (Entry entry in entries)
		{
			GameObject target = string.IsNullOrEmpty(entry.source) ? entry.target : GetSource(sender, entry.source);
			if (target == null || string.IsNullOrEmpty(entry.message))
				continue;

			object arg = GetArgument(sender, entry);
			if (arg == null)
				target.SendMessage(entry.message, SendMessageOptions.DontRequireReceiver);
			else
				target.SendMessage(entry.message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static GameObject GetSource(MonoBehaviour sender, string sourceName)
	{
		foreach (PropertyInfo property in sender.GetType().GetProperties())
		{
			foreach (PKEventSourceAttribute attribute in property.GetCustomAttributes(typeof(PKEventSourceAttribute), true))
			{
				if (attribute.source.ToString() == sourceName)
					return property.GetValue(sender, null) as GameObject;
			}
		}
		return null;
	}

	static object GetArgument(MonoBehaviour sender, Entry entry)
	{
		if (!string.IsNullOrEmpty(entry.argumentMember))
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = sender.GetType().GetField(entry.argumentMember, flags);
			if (field != null)
				return field.GetValue(sender);
			PropertyInfo property = sender.GetType().GetProperty(entry.argumentMember, flags);
			return property != null ? property.GetValue(sender, null) : null;
		}
		if (entry.argumentObject != null)
			return entry.argumentObject;
		return string.IsNullOrEmpty(entry.argument) ? null : entry.argument;
	}
}

// Marks a property of a script as a target its events can send to, named by a value of an enum.
[AttributeUsage(AttributeTargets.Property)]
public class PKEventSourceAttribute : Attribute
{
	public object source;

	public PKEventSourceAttribute(object source)
	{
		this.source = source;
	}
}

// Names the enum whose values pick the sources an event field's entries can send to.
[AttributeUsage(AttributeTargets.Field)]
public class PKEventFieldAttribute : Attribute
{
	public Type sourceType;

	public PKEventFieldAttribute(Type sourceType)
	{
		this.sourceType = sourceType;
	}
}
