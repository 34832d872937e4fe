using System;

namespace Converter2010.Core
{
    /// <summary>
    /// Свойства dst-модуля
    /// </summary>
    public class DstModuleProperties
    {
        /// <summary>
        /// Every string starts empty rather than null, so callers can compare or concatenate
        /// without null checks.
        /// </summary>
        public DstModuleProperties()
        {
            Name = "";
            ProgId = "";
            OpenDocProgId = "";
            ProgOkValue = "";
            SchemaPath = "";
        }
        
        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Идентификатор автоматизации Word
        /// </summary>
        public string ProgId { get; set; }
        
        /// <summary>
        /// Идентификатор автоматизации OpenDocMan
        /// </summary>
        public string OpenDocProgId { get; set;}
        
        /// <summary>
        /// Результат работы Word после подключения COM-сервера
        /// </summary>
        public string ProgOkValue { get;  set; }

        /// <summary>
        /// Путь к схеме узла Object
        /// </summary>
        public string SchemaPath { get; set; }
    }
}
