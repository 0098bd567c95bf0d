/*
 * Composite render data backed by an ObservableCollection of typed children, which GetData exposes
 * to the base class. Constructors either adopt a caller's collection or copy a sequence into a new
 * one. A non-generic subclass fixes the child type to RenderData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.PresentationData.BaseTypes
{
    public class CompositeRenderData<TDAta> : BaseCompositeRenderData
        where TDAta : RenderData
    {
        /// <summary>
        /// Shared with subclasses. The base class reads it back through GetData, so it must never
        /// be null; every constructor guarantees this.
        /// </summary>
        protected readonly ObservableCollection<TDAta> Collection;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected CompositeRenderData()
        {
            Collection = new ObservableCollection<TDAta>();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public CompositeRenderData(ObservableCollection<TDAta> collection)
        {
            // The caller's collection is stored as given, not copied, so later changes made
            // through the caller's reference show up in this composite.
            Collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected CompositeRenderData(IEnumerable<TDAta> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Copies the sequence, so later changes to the source do not affect this composite.
            Collection = new ObservableCollection<TDAta>(collection);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static CompositeRenderData<TDAta> FromEnumerable(IEnumerable<TDAta> enumerable)
        {
            // The elements are copied into a new ObservableCollection. A null enumerable makes
            // that collection's constructor throw ArgumentNullException before the public
            // constructor runs.
            return new CompositeRenderData<TDAta>(new ObservableCollection<TDAta>(enumerable));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override IEnumerable<RenderData> GetData()
        {
            // The live collection is returned rather than a snapshot, so enumerating it while it
            // is being modified throws.
            return Collection;
        }
    }

    public class CompositeRenderData : CompositeRenderData<RenderData>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected CompositeRenderData()
        {
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public CompositeRenderData(ObservableCollection<RenderData> collection) : base(collection)
        {
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static new CompositeRenderData FromEnumerable(IEnumerable<RenderData> enumerable)
        {
            return new CompositeRenderData(new ObservableCollection<RenderData>(enumerable));
        }
    }
}
