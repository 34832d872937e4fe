namespace Converter2010.Presenter
{
    /// <summary>
    /// Причина необходимости проверить связанность таблицы в дереве и того-то
    /// </summary>
    internal enum DependencyReason
    {
        /// <summary>
        /// Unknown is the default value.
        /// </summary>
        Unknown,
        Script,
        FieldFilter,
        Unmapped
    }
}
