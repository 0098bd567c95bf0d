using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Interface.PresentationData.Primitives;

namespace TelteRel.Core.Presenters.Primitives
{
    /// <summary>
    /// Класс трекера сетки.
    /// </summary>
    /// <typeparam name="TData">Тип данных.</typeparam>
    /// <typeparam name="TDataSurrogate">Тип суррогата данных.</typeparam>
    public class MeshTracker<TData, TDataSurrogate> : IDisposable
        where TData : BasePrimitive
        where TDataSurrogate : class
    {
        private readonly TData _primitive;
        private readonly SurrogateManager _surrogateManager;
        private readonly Func<TData, object> _dataAccessor;
        
        private readonly InitialBoundsCache _initialBoundsCache;

        private object _surrogatedObject;

        /// <summary>
        /// Создаёт экземпляр класса <see cref="MeshTracker{TData, TDataSurrogate}"/>.
        /// </summary>
        /// <param name="primitive">Примитив.</param>
        /// <param name="surrogateManager">Менеджер суррогатов.</param>
        /// <param name="dataAccessor">Данные аксессора.</param>
        /// <param name="initialBoundsCache">Первоначальный бэкап границ.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MeshTracker(TData primitive, SurrogateManager surrogateManager,
            Func<TData, object> dataAccessor, InitialBoundsCache initialBoundsCache)
        {
            _primitive = primitive;
            _surrogateManager = surrogateManager;
            _dataAccessor = dataAccessor;
            _initialBoundsCache = initialBoundsCache;

            primitive.MeshChanged += OnMeshChanged;
            SurroundData();
        }

        /// <summary>
        /// Суррогат.
        /// </summary>
        public TDataSurrogate DataSurrogate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SurroundData()
        {
            _surrogatedObject = _dataAccessor(_primitive);
            if (_surrogatedObject == null) return;
            DataSurrogate = _surrogateManager.EngageSurrogate<TDataSurrogate>(_surrogatedObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnSurroundData()
        {
            if (_surrogatedObject == null) return;
            DataSurrogate = null;
            _surrogateManager.ReleaseSurrogate(_surrogatedObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMeshChanged()
        {
            UnSurroundData();
            SurroundData();
            _initialBoundsCache.RaiseBoundsChanged();
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            UnSurroundData();
            _primitive.MeshChanged -= OnMeshChanged;
        }
    }
}
