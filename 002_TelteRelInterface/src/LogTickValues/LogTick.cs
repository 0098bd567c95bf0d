namespace LogTickValues
{
    // ReSharper disable once EditorConfigKeywordCapitalization
    /// <summary> Значение деления логарифмической шкалы и его десятичный логарифм. </summary>
    internal struct LogTick
    {
        // ReSharper disable once EditorConfigFormatErrorInspection

        //========================================================
        //== Constructor

        /// <summary> Конструктор. Задаются значение <paramref name="value"/>
        /// и значение <paramref name="log10Value"/>. </summary>
        /// <param name="value">Значение, например 2 или 5.</param>
        /// <param name="log10Value">Его десятичный логарифм.</param>
        public LogTick(double value, double log10Value)
        {
            // The constructor does not check that log10Value matches value; the factory passes
            // Math.Log10(value) and selects ticks by LogValue alone.
            this.Value = value;
            this.LogValue = log10Value;
        }

        //========================================================
        //== Public members

        /// <summary> Значение, например 2 или 5. </summary>
        public readonly double Value;

        /// <summary> Его десятичный логарифм. </summary>
        public readonly double LogValue;
    }
}
