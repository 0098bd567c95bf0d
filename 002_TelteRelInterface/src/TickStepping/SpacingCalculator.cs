using TickSequences;

namespace TickStepping
{
    // ReSharper disable once EditorConfigKeywordCapitalization
    /// <summary> Вычисляет значения делений с шагом, полученным из степеней двойки. </summary>
    internal class SpacingCalculator
    {
        // ReSharper disable once EditorConfigFormatErrorInspection

        /// <summary> Конструктор по умолчанию. </summary>
        /// <param name="theMinimum">Минимум.</param>
        /// <param name="theMaximum">Максимум.</param>
        /// <param name="theMajorStepCount">Количество шагов.</param>
        public SpacingCalculator(double theMinimum, double theMaximum, int theMajorStepCount)
        {
            _majorStepCount = theMajorStepCount;

            // защита от слишком большого диапазона
            if (theMaximum - theMinimum > 2.0f)
            {
                theMinimum = 0.0f;
                theMaximum = 2.0f;
            }

            _minimum = theMinimum;
            _maximum = theMaximum;
            _deltaValue = _maximum - _minimum;
        }

        //=============================================================
        //== Public methods

        /// <summary> Метод для подсчета и возврата значений делений. </summary>
        /// <returns>Массив значений делений.</returns>
        public double[] GetTickValues()
        {
            if (!(_deltaValue > 0))
            {
                return new[] { _minimum };
            }

            double deltaLog = this.GetDeltaLog();
            return TickSequenceGenerator.CreateSequenceFromStart(_minimum, deltaLog, _maximum);
        }

        /// <summary> Метод для подсчета величины шага. </summary>
        /// <returns>Величина шага по значениям.</returns>
        private double GetDeltaLog()
        {
            double deltaLog = this.GetNearestPower();
            double numDeltaTicks = (_majorStepCount) / (_deltaValue / deltaLog);
            return deltaLog / GetNearestDivider(numDeltaTicks);
        }

        /// <summary> Метод для поиска ближайшей к диапазону степени двойки. </summary>
        /// <returns>Ближайшая степень двойки, не больше 2.</returns>
        private double GetNearestPower()
        {
            double num1 = 2.0;
            double num2 = 1.0;
            while (!(num1 >= _deltaValue && num2 <= _deltaValue))
            {
                num1 /= 2.0;
                num2 /= 2.0;
            }
            return num1 - _deltaValue < _deltaValue - num2 ? num1 : num2;
        }

        /// <summary> Метод для поиска ближайшей к числу целой степени двойки. </summary>
        /// <returns>Ближайшая степень двойки.</returns>
        private int GetNearestDivider(double num)
        {
            int num1 = 2;
            int num2 = 1;
            while (!(num1 >= num && num2 <= num))
            {
                num1 *= 2;
                num2 *= 2;
            }

            return num1 - num < num - num2 ? num1 : num2;
        }

        //=============================================================
        //== Fields

        private readonly int _majorStepCount;
        private readonly double _minimum;
        private readonly double _maximum;
        private readonly double _deltaValue;
    }
}
