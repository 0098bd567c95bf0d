/*
 * Binds a PropertiesPage to one source object given at construction. Each method forwards its
 * expression to the generic base overload with that stored source. Callers then pass only the
 * expression and title.
 */
using TelteRel.Core.Editors.PropertiesItems;
using System;
using System.Linq.Expressions;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Editors.Pages
{
    public class PropertiesPage<TObject> : PropertiesPage
    {
        public PropertiesPage(TObject source, bool autoSize) : base(autoSize)
        {
            this.source = source;
        }
        public
            void
            AddProperty(Expression<Func<TObject, Enum>> expression, string title)
        {
            // With three arguments, this call resolves to the base generic overload with TSource
            // inferred as TObject, not to this two-argument method.
            AddProperty(source, expression, title);
        }
        public void AddProperty(Expression<Func<TObject, string>> expression, string title)
        {
            AddProperty(source, expression, title);
        }
        public void AddProperty(Expression<Func<TObject, Color4>> expression, string title)
        {
            AddProperty(source, expression, title);
        }
        public void AddProperty(Expression<Func<TObject, bool>> expression, string title)
        {
            AddProperty(source, expression, title);
        }
        /// <summary>
        /// The converters and the TValue type pass straight through to the base AddCustomProperty.
        /// </summary>
        public void AddCustomProperty<TValue>(
            Expression<Func<TObject, TValue>> expression,
            Func<object, string> convertToString,
            Func<string, object> convertFromString,
            string title)
        {
            AddCustomProperty(source, expression, convertToString, convertFromString, title);
        }
        public void AddFontProperty(Expression<Func<TObject, string>> expression, string title)
        {
            AddFontProperty(source, expression, title);
        }
        public void AddNumericProperty(Expression<Func<TObject, int>> expression,
            int min,
            int max,
            string title)
        {
            AddNumericProperty(source, expression, min, max, title);
        }
        public void AddNumericProperty(Expression<Func<TObject, float>> expression,
            float min,
            float max,
            string title)
        {
            // No digit count is forwarded, so float items added this way always get the base
            // default of 1.
            AddNumericProperty(source, expression, min, max, title);
        }

        /// <summary>
        /// Every item added through this page binds to this same source.
        /// </summary>
        private readonly TObject source;
    }
}
