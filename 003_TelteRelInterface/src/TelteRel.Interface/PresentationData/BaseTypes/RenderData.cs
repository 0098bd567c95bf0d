using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Interaction.RenderDataInteraction;

namespace TelteRel.Interface.PresentationData.BaseTypes
{
    /// <summary>
    /// Базовый класс для отображаемого на графике объекта.
    /// </summary>
    public class RenderData : BaseNotifyProperty
    {
        #region Fields

        /// <summary>
        /// Shared by every instance, so objects left unnamed all carry this same name.
        /// </summary>
        private static readonly string DefaultName = "Объект";

        private string _name;
        private bool _isVisible;
        private bool _isLegendVisible;
        private object _tag;
        private bool _isDataScaleApplicable;
        private bool _isHitTestVisible;
        private IInteractor _interactor;
        /// <summary>
        /// GetTransformRef hands out a reference to this field; writes through it bypass the
        /// Transform setter and raise neither PropertyChanging nor PropertyChanged.
        /// </summary>
        private Matrix4F _transform;
        private bool _isBoundsVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Возвращает или задает имя элемента.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Every setter returns early on an equal value, so PropertyChanged fires only on
                // an actual change.
                if (_name == value) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Возвращает или задает значение, определяющее можно ли увидеть элемент.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value) return;
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// Возвращает или задает значение, определяющее можно ли увидеть
        /// данный элемент в легенде на графике.
        /// </summary>
        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set
            {
                if (_isLegendVisible == value) return;
                _isLegendVisible = value;
                OnPropertyChanged(nameof(IsLegendVisible));
            }
        }

        /// <summary>
        /// Данные, с помощью которых можно идентифицировать элемент.
        /// </summary>
        public object Tag
        {
            get => _tag;
            set
            {
                // For object, == compares references, so assigning a new boxed copy of an equal
                // value (a fresh boxed 5 over a boxed 5) still raises PropertyChanged.
                if (_tag == value) return;
                _tag = value;
                OnPropertyChanged(nameof(Tag));
            }
        }

        /// <summary>
        /// Определяет, будет ли элемент вычисляться для масштабирования графика.
        /// </summary>
        public bool IsDataScaleApplicable
        {
            get => _isDataScaleApplicable;
            set
            {
                if (_isDataScaleApplicable == value) return;
                _isDataScaleApplicable = value;
                OnPropertyChanged(nameof(IsDataScaleApplicable));
            }
        }

        /// <summary>
        /// Определяет, будет ли элемент реагировать на события мыши.
        /// </summary>
        public bool IsHitTestVisible
        {
            get => _isHitTestVisible;
            set
            {
                if (_isHitTestVisible == value) return;
                _isHitTestVisible = value;
                OnPropertyChanged(nameof(IsHitTestVisible));
            }
        }

        /// <summary>
        /// Объект для обработки событий мыши.
        /// </summary>
        public IInteractor Interactor
        {
            get => _interactor;
            set
            {
                // A distinct interactor counts as a change even if it overrides Equals.
                if (ReferenceEquals(_interactor, value)) return;
                _interactor = value;
                OnPropertyChanged(nameof(Interactor));
            }
        }

        /// <summary>
        /// Определяет матрицу для данного <see cref="RenderData" />.
        /// </summary>
        public Matrix4F Transform
        {
            get => _transform;
            set
            {
                if (_transform == value) return;
                // Only Transform raises PropertyChanging, and it does so before the field is
                // written, so listeners can still read the old matrix.
                OnPropertyChanging(nameof(Transform));
                _transform = value;
                OnPropertyChanged(nameof(Transform));
            }
        }

        /// <summary>
        /// Определяет, будет ли элемент видим при ограничивающих рамках.
        /// </summary>
        public bool IsBoundsVisible
        {
            get => _isBoundsVisible;
            set
            {
                if (value == _isBoundsVisible) return;
                _isBoundsVisible = value;
                OnPropertyChanged(nameof(IsBoundsVisible));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает ссылку на матрицу трансформации.
        /// </summary>
        /// <returns>Ссылка на матрицу трансформации.</returns>
        public ref Matrix4F GetTransformRef() => ref _transform;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор класса <see cref="RenderData" />.
        /// </summary>
        public RenderData()
        {
            // Defaults: named, visible in the chart and legend, counted for scaling, hit-testable,
            // identity transform; Tag and Interactor stay null.
            _name = DefaultName;
            _isVisible = true;
            _isLegendVisible = true;
            _isDataScaleApplicable = true;
            _isHitTestVisible = true;
            _transform = Matrix4F.Identity;
            _isBoundsVisible = true;
        }

        #endregion
    }
}
