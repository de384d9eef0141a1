/*
 * Fills {name} placeholders from the target's public fields, matching placeholder text against
 * lower-cased field names. An unmatched placeholder stays and the search moves past it, while a
 * match replaces every copy of that placeholder.
 */
using System;
using System.Linq;
using System.Reflection;

public class ReflectiveStringFormatter
{
	public string Format(string str, object target)
	{
		Type targetType = target.GetType();
		FieldInfo[] fields = targetType.GetFields();

		int searchFrom = 0;
		while (str.IndexOf('{', searchFrom) >= 0)
		{
			int leftIndex = str.IndexOf('{', searchFrom);
			int rightIndex = str.IndexOf('}', leftIndex);

			string key = str.Substring(leftIndex + 1, (rightIndex - leftIndex) - 1);

			var matchingFields = fields.Where(a => a.Name.ToLower() == key).ToArray();
			if (matchingFields.Length == 0)
				searchFrom = leftIndex + 1;
			for (int i = 0; i < matchingFields.Length; i++)
			{
				str = str.Replace(string.Format("{0}{1}{2}", '{', key, '}'), matchingFields[i].GetValue(target).ToString());
				break;
			}
		}

		return str;
	}
}
