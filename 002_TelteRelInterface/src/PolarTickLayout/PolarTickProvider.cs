using System;
using TelteRel.Core.AxesRendering.TickCalculation;
using TelteRel.Interface.AxesData;
using PolarGeometry2;

namespace PolarTickLayout
{
    // ReSharper disable once EditorConfigKeywordCapitalization
    /// <summary> Описывает калькулятор положения больших значений на полярных координатах. </summary>
    internal class PolarTickProvider
    {
        // ReSharper disable once EditorConfigFormatErrorInspection

        //==========================================================
        //== Constructor

        /// <summary> Конструктор по умолчанию. Создаёт калькулятор без сдвига фазы. </summary>
        public PolarTickProvider()
        {
            _phaseShift = 0d;
            _theIncludeInitial = false;
        }

        /// <summary> Создаёт калькулятор с заданными опциями. </summary>
        /// <param name="thePhaseShift">Сдвиг фазы в радианах.</param>
        /// <param name="theIncludeInitial">Добавлять ли в конец точку для InitialStop.</param>
        public PolarTickProvider(double thePhaseShift, bool theIncludeInitial = false)
        {
            _phaseShift = thePhaseShift;
            _theIncludeInitial = theIncludeInitial;
        }

        //==========================================================
        //== Public methods

        /// <summary> Возвращает положения больших значений. </summary>
        /// <param name="theCalcDescription">Заданные пределы для расчёта координат.</param>
        /// <param name="thePositions">Координаты больших точек.</param>
        /// <returns>true, если координаты взяты из кэша.</returns>
        public bool TryGetPoints(AxisCalculationDescription theCalcDescription, out PolarPoint[] thePositions)
        {
            // Only the last description is cached, and the array returned is that same cached
            // instance, so a caller that changes it changes later cached results. The phase shift
            // and the initial-stop flag are fixed per instance, so the key does not need them.
            if (_oldCalcDescription.Equals(theCalcDescription))
            {
                thePositions = _positions;
                return true;
            }

            var _source = TickCalculator.GetAngles(theCalcDescription);

            if (_theIncludeInitial)
            {
                _positions = new PolarPoint[_source.Length + 1];
                for (int i = 0; i < _source.Length; i++)
                    _positions[i] = TransformToCords((float)(_source[i]));
                // The InitialStop point always comes last, after every calculated angle.
                _positions[_source.Length] = TransformToCords((float)theCalcDescription.InitialStop);
            }
            else
            {
                _positions = new PolarPoint[_source.Length];
                for (int i = 0; i < _source.Length; i++)
                    _positions[i] = TransformToCords((float)(_source[i]));
            }

            _oldCalcDescription = theCalcDescription;
            thePositions = _positions;
            return false;
        }

        private PolarPoint TransformToCords(float t)
        {
            return new PolarPoint(t, (float)Math.Sin(t + _phaseShift), (float)Math.Cos(t + _phaseShift));
        }

        //==========================================================
        //== Fields

        private readonly double _phaseShift;
        private readonly bool _theIncludeInitial;
        private AxisCalculationDescription _oldCalcDescription;
        private PolarPoint[] _positions;
    }
}
