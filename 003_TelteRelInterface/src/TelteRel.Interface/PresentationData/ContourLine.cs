/*
 * Ties one contour to the render item it belongs to and to a provider of its line positions, and
 * adds two values that raise change notifications and are used for picking. The three references
 * are fixed at construction and are never null afterwards. PickIndex and
 * PickingAdditionalThickness raise a property-changed notification only when the new value differs
 * from the stored one.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
namespace TelteRel.Interface.PresentationData
{
    public class ContourLine : RenderData
    {
        private readonly Contour _contour;

        private readonly BaseTypes.RenderData _parent;

        private readonly IContoursLinePositionsProvider _linePositionsProvider;

        private int _pickIndex;

        private float _pickingAdditionalThickness;
        
        public Contour Contour => _contour;

        public BaseTypes.RenderData Parent => _parent;

        public IContoursLinePositionsProvider LinePositionsProvider => _linePositionsProvider;

        public int PickIndex
        {
            get => _pickIndex;
            set
            {
                // Equal values return early, so listeners get no notification when a value is
                // assigned to itself.
                if (_pickIndex == value)
                {
                    return;
                }

                _pickIndex = value;
                OnPropertyChanged(nameof(PickIndex));
            }
        }

        public float PickingAdditionalThickness
        {
            get => _pickingAdditionalThickness;
            set
            {
                if (_pickingAdditionalThickness == value)
                {
                    return;
                }

                _pickingAdditionalThickness = value;
                OnPropertyChanged(nameof(PickingAdditionalThickness));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContourLine(BaseTypes.RenderData parent, IContoursLinePositionsProvider positionsProvider, Contour contour)
        {
            // The arguments are checked one at a time, so a null parent throws before contour or
            // provider are examined. The exception type is NullReferenceException rather than
            // ArgumentNullException.
            _parent = parent ?? throw new NullReferenceException($"Недопустимый {nameof(parent)}.");
            _contour = contour ?? throw new NullReferenceException($"Недопустимый {nameof(contour)}.");
            _linePositionsProvider = positionsProvider ?? 
                                     throw new NullReferenceException($"Недопустимый {nameof(positionsProvider)}.");
        }
    }
}
