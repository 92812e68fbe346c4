namespace FENLAVIA.Extensions.System
{
    /// <summary>
    /// Тип склейки проверяемых символов
    /// </summary>
    public enum TypeComparison
    {
        /// <summary>
        /// Conjunction needs every character to match; Disjunction accepts three or more matches.
        /// </summary>
        Conjunction = 0,      //должны совпасть все символы
        Disjunction = 1       //могут совпасть 3 и более
    }
}
