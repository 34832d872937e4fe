using System;

namespace Converter2010.Core
{
    /// <summary>
    /// An error of the conversion itself (a wrong binding, a bad source range, ...), as opposed
    /// to a fault of the program.
    /// </summary>
    [Serializable]
    public class ConverterException : Exception
    {
        public ConverterException()
            : base("Ошибка преобразования")
        {
        }

        public ConverterException(string message)
            : base(message)
        {
        }
    }
}
