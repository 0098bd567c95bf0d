using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TelteRel.Core.AxesRendering.TickCalculation;
using LogTickValues;
using TickSequences;

namespace LogTickGeneration
{
    // ReSharper disable once EditorConfigKeywordCapitalization
    /// <summary> Вычисляет расположение вспомогательных делений логарифмической шкалы. </summary>
    internal static class LogTickFactory
    {
        // ReSharper disable once EditorConfigFormatErrorInspection

        /// <summary> Метод для вычисления внутренних делений логарифмической шкалы. </summary>
        /// <param name="fragmentCount"> Количество вручную установленных маленьких разбиений </param>
        /// <param name="values"> Нумеруемые значения внутри декады и их логарифмы </param>
        /// <param name="resultOfSecondCollection"> Логарифмы позиций вспомогательных (малых) делений между нумеруемыми значениями </param>
        public static void CreateTicks(int fragmentCount, out ReadOnlyCollection<LogTick> values, out ReadOnlyCollection<double> resultOfSecondCollection)
        {
            // The step is derived from 1.7 times the requested count, truncated to int; for a
            // count of 3 that is 5.
            LogTick[] log10 = GetLog10Minor(
                 // Вычисляем количество минорных разбиений для логарифмической шкалы.
                 new CountTicksCalculator(9, (int)(1.7 * fragmentCount)).GetFragmentationInfo().MajorStepLength);
            values = GetResultInfoValues(fragmentCount, log10);
            List<double> minorTicksPositions = new List<double>();
            // values must not be empty, or values[0] and Last() throw. Minor ticks run from 1 to
            // the first numbered value, then between each neighbouring pair, then up to 10,
            // covering the whole decade in ascending order.
            minorTicksPositions.AddRange(GetLog10MinorPositionByTwoPoints(1, values[0].Value));
            for (int i = 0; i < values.Count - 1; i++)
                minorTicksPositions.AddRange(GetLog10MinorPositionByTwoPoints(values[i].Value, values[i + 1].Value));
            minorTicksPositions.AddRange(GetLog10MinorPositionByTwoPoints(values.Last().Value, 10));
            resultOfSecondCollection = minorTicksPositions.AsReadOnly();
        }

        /// <summary> Метод для поиска массива значений логарифмов для позиций внутренних маленьких делений. </summary>
        ///<param name="logFragmentCount"> Шаг между значениями внутри декады </param>
        /// <returns>Массив значений и их логарифмов для позиций внутренних маленьких делений</returns>
        private static LogTick[] GetLog10Minor(double logFragmentCount)
        {
            // The start and end are one step inside 1 and 10, so the decade bounds themselves are
            // not offered as candidates.
            double[] values = TickSequenceGenerator.CreateSequence(1 + logFragmentCount, logFragmentCount, 10 - logFragmentCount);
            LogTick[] logValues = new LogTick[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                double value = values[i];
                logValues[i] = new LogTick(value, Math.Log10(value));
            }
            return logValues;
        }

        /// <summary> Метод для поиска результирующей коллекции. </summary>
        /// <param name="log10ForFragmentCount"> Количество внутренних делений </param>
        /// <param name="log10ResultValue"> Массив значений для позиций внутренних маленьких делений </param>
        /// <returns> Значения, логарифмы которых ближе всего к равномерному разбиению </returns>
        private static ReadOnlyCollection<LogTick> GetResultInfoValues(int log10ForFragmentCount, LogTick[] log10ResultValue)
        {
            // The targets are the evenly spaced logarithms k/n; for n = 2 the only interior target
            // is 0.5, the logarithm of about 3.162.
            double spaceBetweenPoint = 1.0 / log10ForFragmentCount;
            double neededValue = spaceBetweenPoint;
            List<LogTick> result = new List<LogTick>(log10ForFragmentCount - 1);
            for (int i = 0; i < log10ResultValue.Length; i++)
            {
                LogTick log10ResultInfo = log10ResultValue[i];

                // The first candidate at or past the target is compared with its predecessor, and
                // the closer one is kept. With candidates 3 and 3.5 (logarithms 0.477 and 0.544),
                // the target 0.5 takes 3.
                if (log10ResultInfo.LogValue >= neededValue)
                {
                    // находим меньший по модулю (выбираем нужный элемент (из двух) коллекции) 
                    if (i == 0 || log10ResultInfo.LogValue - neededValue < neededValue - log10ResultValue[i - 1].LogValue)
                        result.Add(log10ResultInfo);
                    else if (result.Count == 0 || result.Count > 0 && result.Last().Value != log10ResultValue[i - 1].Value)
                        result.Add(log10ResultValue[i - 1]);
                    // The target advances at most once per candidate, so one candidate never
                    // satisfies several targets at once.
                    neededValue += spaceBetweenPoint;
                }
            }
            return result.AsReadOnly();
        }

        /// <summary> Метод для поиска десятичного логарифма для значений вспомогательных (маленьких) шагов между двумя основными значениями</summary>
        /// <param name="startOfTheBiggestStepLengthValue">левое основное значение</param>
        /// <param name="endOfTheBiggestStepLengthValue">правое основное значение</param>
        ///<returns> Логарифмы позиций внутренних маленьких делений </returns>
        private static IEnumerable<double> GetLog10MinorPositionByTwoPoints(double startOfTheBiggestStepLengthValue, double endOfTheBiggestStepLengthValue)
        {
            double deltaValue = endOfTheBiggestStepLengthValue - startOfTheBiggestStepLengthValue;
            // The gap is scaled by 10 until it lies within 0.3 of a whole number: 0.5 becomes 5,
            // 1.4 becomes 14, and 1.2 stays as it is.
            while (Math.Abs(deltaValue - Math.Round(deltaValue)) > 0.3)
            {
                deltaValue *= 10;
            }

            int num;
            // Truncation decides the split. Results up to 10, multiples of 5 and odd values give 5
            // parts, and the other even values give 2 parts; 14 gives 2 and 15 gives 5.
            int num1 = (int)deltaValue;
            if (num1 <= 10)
            {
                num = 10;
            }
            else if (num1 % 5 == 0)
            {
                num = 5;
            }
            else if (num1 % 2 == 0)
            {
                num = 2;
            }
            else
            {
                num = 10;
            }

            if (num == 10)
            {
                num = 5;
            }

            // Minor ticks are evenly spaced in value, not in logarithm, and both ends are
            // excluded: 1 to 2 in 5 parts yields the logarithms of 1.2, 1.4, 1.6 and 1.8.
            double deltaLengthBetweenTwoMinorValue = (endOfTheBiggestStepLengthValue - startOfTheBiggestStepLengthValue) / num;
            List<double> result = new List<double>();
            for (int i = 1; i < num; i++)
            {
                double valueToCalculateLog10 = startOfTheBiggestStepLengthValue + i * deltaLengthBetweenTwoMinorValue;
                result.Add(Math.Log10(valueToCalculateLog10));
            }
            return result;
        }
    }
}
