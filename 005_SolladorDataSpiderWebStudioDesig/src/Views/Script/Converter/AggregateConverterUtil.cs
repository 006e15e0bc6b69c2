/*
 * Defines the aggregate functions offered by the aggregate converter and a fixed registry of them
 * keyed by name. Each AggregateFunction bundles a name, a display message read on demand, a test
 * for which integer column types it accepts, and a mapping from input type to output type.
 * GetOutputType converts between type strings and integers through TableDataTypeUtil. The registry
 * is a static dictionary built once. GetFunction looks up one entry by key, and CreateFunctions
 * lists either every entry or, for a given type string, the accepting entries other than COUNT.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public class AggregateFunction
    {
        /// <summary>
        /// Invoked on each read of Message, so the text is taken from the resource at that moment
        /// rather than at construction.
        /// </summary>
        readonly Func<string> toString;
        readonly Func<int, bool> supportedInputTypeTester;
        readonly Func<int, int> outputTypeGetter;

        public AggregateFunction(string name, Func<string> toString, Func<int, bool> supportedInputTypeTester,
                                 Func<int, int> outputTypeGetter)
        {
            Name = name;
            this.toString = toString;
            this.supportedInputTypeTester = supportedInputTypeTester;
            this.outputTypeGetter = outputTypeGetter;
        }

        public string Name { get; private set; }

        public string Message
        {
            get { return toString(); }
        }

        public bool IsSupportedInputType(int inputType)
        {
            return supportedInputTypeTester(inputType);
        }

        /// <summary>
        /// Works as a round trip: the string is parsed to an int, mapped, then turned back into a
        /// string. For example, SUM maps any accepted input to type 6, while FIRST returns the
        /// input type unchanged.
        /// </summary>
        public string GetOutputType(string inputType)
        {
            int inputTypeInt = TableDataTypeUtil.ParseType(inputType);
            int outputTypeInt = outputTypeGetter(inputTypeInt);
            return TableDataTypeUtil.ToString(outputTypeInt);
        }
    }

    public static class AggregateConverterUtil
    {
        public const string KeyCount = "COUNT";
        public const string KeyUniq = "UNIQ";
        public const string KeyFirst = "FIRST";
        public const string KeyLast = "LAST";
        public const string KeyFirstNonNull = "FIRST_NONNULL";
        public const string KeyLastNonNull = "LAST_NONNULL";
        public const string KeySum = "SUM";
        public const string KeyMinNumerical = "MIN_NUMERICAL";
        public const string KeyMaxNumerical = "MAX_NUMERICAL";
        public const string KeyMinTemporal = "MIN_TEMPORAL";
        public const string KeyMaxTemporal = "MAX_TEMPORAL";
        /// <summary>
        /// Each key equals its function's Name. COUNT and UNIQ always output type 2, SUM outputs
        /// type 6, and the rest keep the input type. Type 9 is accepted by SUM and by the numerical
        /// and temporal MIN and MAX functions, and UNIQ rejects only type 11.
        /// </summary>
        static readonly IDictionary<string, AggregateFunction> Functions = 
            new Dictionary<string, AggregateFunction>
            {
                {
                    KeyCount, new AggregateFunction(KeyCount,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionCount,
                        inputType => true,
                        inputType => 2)
                },
                {
                    KeyUniq, new AggregateFunction(KeyUniq,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionUniq,
                        inputType => inputType != 11,
                        inputType => 2)
                },
                {
                    KeyFirst, new AggregateFunction(KeyFirst,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionFirst,
                        inputType => true,
                        inputType => inputType)
                },
                {
                    KeyLast, new AggregateFunction(KeyLast,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionLast,
                        inputType => true,
                        inputType => inputType)
                },
                {
                    KeyFirstNonNull, new AggregateFunction(KeyFirstNonNull,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionFirstNonNull,
                        inputType => true,
                        inputType => inputType)
                },
                {
                    KeyLastNonNull, new AggregateFunction(KeyLastNonNull,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionLastNonNull,
                        inputType => true,
                        inputType => inputType)
                },
                {
                    KeySum, new AggregateFunction(KeySum,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionSum,
                        inputType => inputType == 9 ||
                                     TableDataTypeUtil.IsNumericalType(inputType),
                        inputType => 6)
                },
                {
                    KeyMinNumerical, new AggregateFunction(KeyMinNumerical,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionMinNumerical,
                        inputType => inputType == 9 ||
                                     TableDataTypeUtil.IsNumericalType(inputType),
                        inputType => inputType)
                },
                {
                    KeyMaxNumerical, new AggregateFunction(KeyMaxNumerical,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionMaxNumerical,
                        inputType => inputType == 9 ||
                                     TableDataTypeUtil.IsNumericalType(inputType),
                        inputType => inputType)
                },
                {
                    KeyMinTemporal, new AggregateFunction(KeyMinTemporal,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionMinTemporal,
                        inputType => inputType == 9 ||
                                     inputType == 10,
                        inputType => inputType)
                },
                {
                    KeyMaxTemporal, new AggregateFunction(KeyMaxTemporal,
                        () => Resources.Designer.Converter.ConverterStrings.AggregateFunctionMaxTemporal,
                        inputType => inputType == 9 ||
                                     inputType == 10,
                        inputType => inputType)
                }
            };

        /// <summary>
        /// Uses the dictionary indexer, so an unknown name throws KeyNotFoundException. Valid names
        /// are the Key constants above.
        /// </summary>
        public static AggregateFunction GetFunction(string functionName)
        {
            return Functions[functionName];
        }

        public static IList<AggregateFunction> CreateFunctions()
        {
            // Returns a new list on each call, but the AggregateFunction instances inside it are
            // the shared registry entries.
            return Functions.Select(function => function.Value).ToList();
        }

        public static IList<AggregateFunction> CreateFunctions(string dataType)
        {
            // The type string is parsed once, then each function's test is applied to it. For
            // example, an input parsing to 10 admits UNIQ, FIRST, LAST, FIRST_NONNULL,
            // LAST_NONNULL, MIN_TEMPORAL and MAX_TEMPORAL. SUM and the numerical MIN and MAX are
            // added only if IsNumericalType(10) is true.
            int input = TableDataTypeUtil.ParseType(dataType);
            var result = new List<AggregateFunction>();
            foreach (var function in Functions)
            {
                // COUNT accepts every type but is left out of this per-column list. It is still
                // available from GetFunction and from the parameterless overload.
                if (function.Key == KeyCount)
                    continue;

                if (function.Value.IsSupportedInputType(input))
                {
                    result.Add(function.Value);
                }
            }
            return result;
        }
    }
}
