namespace Configurator.Models
{
    /// <summary>
    /// Kinds of the parts of a key's formula.
    /// </summary>
    public static class LogicalFormulaOperators
    {
        // A range code such as Пж.
        public const long RXSTART = 1;
        // The end of a range: & or ^.
        public const long RXEND = 2;
        // A finished digit group.
        public const long ATN = 3;
        // A digit group that may still take one more digit.
        public const long ATND = 4;
        // The ! marker.
        public const long MARK = 5;
        // The **** multiplier.
        public const long MUL = 6;
        // A parenthesis, either "(" or ")".
        public const long RPAREN = 7;
    }
}
