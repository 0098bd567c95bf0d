using System.ComponentModel.DataAnnotations;

namespace TelteRel.Interface.DataReaders
{
    /// <summary>
    /// Аксиальная проекция. Предполагается, что <code> value = value * Multiplier + Offset. Контроль диапазонов - отвественность пользователя.
    /// </code>
    /// </summary>
    public struct DenormalizationRange
    {
        /// <summary>
        /// Applied as value * Multiplier + Offset; for example, Multiplier 2 and Offset 1 turn 3
        /// into 7.
        /// </summary>
        public readonly float Multiplier;
        public readonly float Offset;
        public DenormalizationRange(float multiplier, float offset)
        {
            Multiplier = multiplier;
            Offset = offset;
        }
    }
}
