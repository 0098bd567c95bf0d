/*
 * Binds an editor to a property reached from a source object through a dot-separated path, reading
 * and writing it by reflection on every access. Each segment is looked up on the runtime type of
 * the object reached so far, and nothing is cached between calls. The property type and read-only
 * flag come from the PropertyInfo given to the constructor, not from walking the path.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors
{
	public class BindingInfo
	{
		private readonly object source;

		private readonly string propertyPath;

		private readonly bool isReadOnly;

		private readonly Type propertyType;

		public object Source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return source;
			}
		}

		public string PropertyPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return propertyPath;
			}
		}

		public bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isReadOnly;
			}
		}

		public Type PropertyType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return propertyType;
			}
		}

		public object Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetSourceValue();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetSourceValue(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BindingInfo(object source, PropertyInfo propertyInfo, string propertyPath)
		{
			this.source = source;
			this.propertyPath = propertyPath;
			propertyType = propertyInfo.PropertyType;
			// Read-only exactly when the property has no set accessor.
			isReadOnly = propertyInfo.SetMethod == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BindingInfo(object source, PropertyInfo propertyInfo, string propertyPath, bool readOnly)
		{
			this.source = source;
			this.propertyPath = propertyPath;
			propertyType = propertyInfo.PropertyType;
			// Takes the caller's flag instead of checking for a setter.
			isReadOnly = readOnly;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private object GetSourceValue()
		{
			// For the path "A.B" the loop reads Source.A and then B on that value; a segment that
			// matches no public property, or a null intermediate value, throws
			// NullReferenceException.
			string[] array = PropertyPath.Split('.');
			object obj = Source;
			string[] array2 = array;
			foreach (string name in array2)
			{
				PropertyInfo property = obj.GetType().GetProperty(name);
				obj = property.GetValue(obj);
			}
			return obj;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetSourceValue(object value)
		{
			string[] array = PropertyPath.Split('.');
			// A single segment is set directly on Source.
			if (array.Length == 1)
			{
				PropertyInfo property = Source.GetType().GetProperty(PropertyPath);
				property.SetValue(Source, value);
				return;
			}
			object obj = Source;
			// Walks every segment but the last, then sets the last on the object reached, so for
			// "A.B.C" the property C is set on the value of Source.A.B.
			string[] array2 = array.Take(array.Length - 1).ToArray();
			foreach (string name in array2)
			{
				PropertyInfo property2 = obj.GetType().GetProperty(name);
				obj = property2.GetValue(obj);
			}
			string[] array3 = array;
			PropertyInfo property3 = obj.GetType().GetProperty(array3[array3.Length - 1]);
			property3.SetValue(obj, value);
		}
	}
}
