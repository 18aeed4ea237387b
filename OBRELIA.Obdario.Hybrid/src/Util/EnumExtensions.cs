using System;
using System.ComponentModel;

namespace OBRELIA.Util
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The text of the value's [Description] attribute, or the value's name without one.
		/// </summary>
		public static string GetEnumDescription(this Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
			return attributes.Length > 0 ? attributes[0].Description : value.ToString();
		}
	}
}
