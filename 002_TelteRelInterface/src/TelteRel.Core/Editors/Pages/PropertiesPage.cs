/*
 * Collects property editor items in call order. Each overload turns a source object and a member
 * expression into binding info, then appends the item type matching that member's type. The
 * compile-time return type of the lambda decides which overload runs: a string member goes to
 * StringItem, a bool member to BooleanItem. Cancelling walks the collected items in insertion
 * order and asks each to undo its own changes.
 */
using System;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using System.Collections.Generic;
using System.Linq.Expressions;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Editors.Pages
{
    public class PropertiesPage : PropertiesItems.BuildedItem
    {
        public bool AutoSize => autoSizeEnabled;
        public IEnumerable<PropertiesItems.BuildedItem> Items => pageItems;

        public PropertiesPage(bool autoSize)
        {
            pageItems = new List<PropertiesItems.BuildedItem>();
            autoSizeEnabled = autoSize;
        }
        /// <summary>
        /// For an enum-typed member, the lambda converts the value to Enum, so the expression body
        /// is a boxing conversion node rather than a bare member access.
        /// </summary>
        public void AddProperty<TSource>(TSource source, Expression<Func<TSource, Enum>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new EnumItem(title, info));
        }
        public void AddProperty<TSource>(TSource source, Expression<Func<TSource, string>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new StringItem(title, info));
        }
        /// <summary>
        /// Differs from the string AddProperty only in the extra true passed to
        /// GetBindingInfoFromExpression; it still produces a StringItem.
        /// </summary>
        public void AddReadOnlyProperty<TSource>(TSource source, Expression<Func<TSource, string>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression, true);
            pageItems.Add(new StringItem(title, info));
        }
        public void AddProperty<TSource>(TSource source, Expression<Func<TSource, Color4>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new ColorItem(title, info));
        }
        public void AddProperty<TSource>(TSource source, Expression<Func<TSource, bool>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new BooleanItem(title, info));
        }
        /// <summary>
        /// TValue is unconstrained. The two converters are passed unchanged to the item, which uses
        /// them to move between the value and its text.
        /// </summary>
        public void AddCustomProperty<TSource, TValue>(TSource source, Expression<Func<TSource, TValue>> expression,
            Func<object, string> convertToString,
            Func<string, object> convertFromString,
            string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new CustomConverterItem(title, info, convertToString, convertFromString));
        }
        /// <summary>
        /// Binds the same kind of string member as AddProperty, but creates a FontItem instead of a
        /// StringItem.
        /// </summary>
        public void AddFontProperty<TSource>(TSource source, Expression<Func<TSource, string>> expression, string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new FontItem(title, info));
        }
        /// <summary>
        /// The min and max are passed through unchecked, so a min greater than max reaches the item
        /// as given.
        /// </summary>
        public void AddNumericProperty<TSource>(TSource source, Expression<Func<TSource, int>> expression,
            int min,
            int max,
            string title)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new IntNumericItem(title, info, min, max));
        }
        /// <summary>
        /// The numberOfDigits argument defaults to 1 when the caller omits it.
        /// </summary>
        public void AddNumericProperty<TSource>(TSource source, Expression<Func<TSource, float>> expression,
            float min,
            float max,
            string title,
            int numberOfDigits = 1)
        {
            var info = GetBindingInfoFromExpression(source, expression);
            pageItems.Add(new FloatNumericItem(title, info, min, max, numberOfDigits));
        }
        /// <summary>
        /// No binding info is built here. TransferFunctionItem clones the owner's current function
        /// when constructed, so the time of this call fixes what a later cancel restores.
        /// </summary>
        public void AddTransferFunctionProperty<TSource>(TSource source) where TSource : ITransferFunction1DOwner
        {
            pageItems.Add(new TransferFunctionItem(source));
        }

        /// <summary>
        /// Each item undoes its own edits, so cancelling a page reverts every property added to it.
        /// </summary>
        public override void CancelChanges()
        {
            foreach (var item in pageItems)
            {
                item.CancelChanges();
            }
        }
        private readonly bool autoSizeEnabled;
        private readonly List<BuildedItem> pageItems;
    }
}
