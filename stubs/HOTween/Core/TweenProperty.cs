// Stand-in for HOTween's property access (Holoville.HOTween.Core): one property or field of a
// tween's target, read and written by reflection, with the plugin that interpolates it.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Core
{
	public sealed class TweenProperty
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly object target;
		readonly PropertyInfo property;
		readonly FieldInfo field;
		readonly TweenPlugin plugin;

		/// <summary>Finds the member on the target's class or a base class, public or not.</summary>
		internal TweenProperty(object target, string name, TweenPlugin plugin)
		{
			this.target = target;
			this.plugin = plugin;
			for (Type type = target.GetType(); type != null && property == null && field == null; type = type.BaseType)
			{
				property = type.GetProperty(name, Flags);
				field = type.GetField(name, Flags);
			}
			if (property == null && field == null)
				throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field " + name);
		}

		internal void Startup()
		{
			plugin.Startup(property != null ? property.GetValue(target, null) : field.GetValue(target));
		}

		internal void Apply(float e)
		{
			object value = plugin.Evaluate(e);
			if (property != null)
				property.SetValue(target, value, null);
			else
				field.SetValue(target, value);
		}
	}
}
