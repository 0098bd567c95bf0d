/*
 * Base for property-editor entries that can undo their edits, plus a helper that turns a property
 * lambda into a BindingInfo holding the source, the final PropertyInfo and a dotted path name.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using TelteRel.Interface;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public abstract class BuildedItem : BaseNotifyProperty
    {
        public abstract void CancelChanges();

        /// <summary>
        /// For x =&gt; x.Style.Font.Size the loop first adds "Font.", then prepends "Style.",
        /// giving "Style.Font."; appending the last name yields "Style.Font.Size". Each member must
        /// be a property, or the PropertyInfo cast throws InvalidCastException. A null isReadOnly
        /// uses the BindingInfo constructor without a read-only flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static BindingInfo GetBindingInfoFromExpression(object source, LambdaExpression expression, bool? isReadOnly = null)
        {
            var memberExpression = GetMemberExpression(expression);
            var propertyInfo = (PropertyInfo)memberExpression.Member;
            var baseName = string.Empty;
            // Stops at the first node that is not a member access, normally the lambda parameter.
            while (memberExpression.Expression.NodeType == ExpressionType.MemberAccess)
            {
                memberExpression = (MemberExpression)memberExpression.Expression;
                baseName = ((PropertyInfo)memberExpression.Member).Name + "." + baseName;
            }
            baseName += propertyInfo.Name;
            return isReadOnly.HasValue ? new BindingInfo(source, propertyInfo, baseName, isReadOnly.Value) : new BindingInfo(source, propertyInfo, baseName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static MemberExpression GetMemberExpression(LambdaExpression expression)
        {
            // A Convert body wraps the member access, as when the lambda returns a value-type
            // property as object; any other body shape throws NotImplementedException.
            if (expression.Body.NodeType == ExpressionType.Convert)
                return (MemberExpression)((UnaryExpression)expression.Body).Operand;
            if (expression.Body.NodeType == ExpressionType.MemberAccess)
                return (MemberExpression)expression.Body;
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BuildedItem()
        {
        }

    }
}
