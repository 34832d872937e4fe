using System;

namespace Converter2010.Core.Excel
{
    /// <summary>
    /// Класс-оболочка для COM-объекта
    /// </summary>
    /// <typeparam name="T">Тип COM-объекта, который будет обернут в оболочку</typeparam>
    class ExcelObjectWrapper<T> : IDisposable
        where T : class
    {
        private T _wrappedObject;

        /// <summary>
        /// Создание новой оболочки
        /// </summary>
        /// <param name="wrappedObject">COM-объект, который будет обернут в оболочку</param>
        public ExcelObjectWrapper(T wrappedObject)
        {
            _wrappedObject = wrappedObject;
        }

        /// <summary>
        /// COM-объект, обернутый в оболочку
        /// </summary>
        public T Object
        {
            get { return _wrappedObject; }
        }

        public void Dispose()
        {
        }
    }
}
