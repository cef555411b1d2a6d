using Newtonsoft.Json;

namespace Configurator.Models
{
    /// <summary>
    /// One part of a key's formula: its text, its start index in the text and its kind, one of the
    /// LogicalFormulaOperators constants.
    /// </summary>
    public class Operator
    {
        /// <summary>
        /// The kinds VectorOneKey finds in a formula read from the device.
        /// </summary>
        public static class Type
        {
            public const long Number = LogicalFormulaOperators.RXSTART;
            public const long Period = LogicalFormulaOperators.RXEND;
            public const long DateTime = LogicalFormulaOperators.ATN;
            public const long NoDate = LogicalFormulaOperators.MUL;
        }

        [JsonProperty] private string name;
        [JsonProperty] private int position;
        [JsonProperty] private long type;

        public Operator(string name, int position, long type)
        {
            this.name = name;
            this.position = position;
            this.type = type;
        }

        public string GetName() => name;

        public void SetName(string name) => this.name = name;

        public int GetPosition() => position;

        public new long GetType() => type;

        public void SetType(long type) => this.type = type;

        public int GetLength() => name.Length;
    }
}
