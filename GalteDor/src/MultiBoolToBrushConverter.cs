/*
 * Picks one value from a list of DictionaryEntry pairs by comparing each bound boolean with the
 * key of the pair at the same index, and turns string values into brushes. The first index whose
 * value equals its key wins, so the order of the entries sets the priority.
 */
using System;
using System.Collections;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace GalteDor
{
    /// <example>
    /// Your converter parameter should look like the following 
    /// where each DictionaryEntry of the array represents a Binding/Boolean &lt;-&gt; Brush
    /// Be sure that the Binding index matches the boolean related Brush
    /// 
    /// ConverterParameter={StaticResource @MultiBoolToBrushConverter}" 
    ///   ConverterParameter="{x:Array Type={x:Type DictionaryEntry}}
    ///                   <DictionaryEntry Key="True" Value="#DFFFA800" />
    ///                   <DictionaryEntry Key="False" Value="Transparent" />
    ///               </x:Array>}"
    ///               
    /// Be sure to order the DictionaryEntries from least likely and ending with the most likely first
    /// </example>
    [ValueConversion(typeof(bool), typeof(Brush))]
    public class MultiBoolToBrushConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// The parameter must be a non-empty DictionaryEntry array with exactly one entry per
        /// binding, or ArgumentException is thrown. Each bound value must be a boxed bool, or the
        /// cast throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var parameterArray = parameter as DictionaryEntry[];

            if (parameterArray == null || parameterArray.Length <= 0)
            {
                throw new ArgumentException("Invalid XAMLDefinition, must be array of DictionaryEntry", "ConverterParameter");
            }

            if (values.Length != parameterArray.Length)
            {
                throw new ArgumentException(
                    "Different number of Bindings and ConverterParameter values, must be exact the same count",
                    "ConverterParameter");
            }

            // Example: with entries (True, A) and (False, B), values true and true match at index
            // 0 and return A; values false and true match at no index and return null.
            for (var i = 0; i < values.Count(); i++)
            {
                // Keys are usually the XAML strings True or False, which ToBoolean parses.
                var key = System.Convert.ToBoolean(parameterArray[i].Key);

                if ((bool)values[i] == key)
                {
                    // A value that is not a string, such as a Brush resource, is returned
                    // unchanged; a string is parsed by BrushConverter, which accepts colour names
                    // or hex colour text.
                    if (!(parameterArray[i].Value is string))
                    {
                        return parameterArray[i].Value;
                    }

                    var brushConverter = new BrushConverter();
                    return brushConverter.ConvertFromString(parameterArray[i].Value as string);
                }
            }

            return null;
        }

        /// <summary>
        /// Conversion is one-way only; ConvertBack always throws, so the binding must not write
        /// back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
