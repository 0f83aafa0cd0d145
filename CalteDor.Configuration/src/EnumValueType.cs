/*
 * Names seven value kinds, DICT through DATA, each with a fixed integer code.
 */
namespace CalteDor.Configuration
{
    internal enum EnumValueType
    {
        /// <summary>
        /// Explicit values keep each code at 0 to 6 even if members are reordered.
        /// </summary>
        DICT = 0,
        ARRAY = 1,
        NUMBER = 2,
        STRING = 3,
        DATE = 4,
        BOOLEAN = 5,
        DATA = 6
    }
}
