// Stand-in for MvvmCross binding (MvxBind text parser, converter registry, binding set-up): only what ObroMex's layouts and platform layer use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding
{
    // Registers the binding registries in the IoC container; the platform then fills them.
    public class MvxBindingBuilder
    {
        /// <summary>
        /// Only these three registries are registered here. MvvmCross's binding builder also
        /// registers source binding factories, the binding text parser and further binding
        /// services.
        /// </summary>
        public void DoRegistration()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(new MvxTargetBindingFactoryRegistry());
            Mvx.IoCProvider.RegisterSingleton(new MvxValueConverterRegistry());
            Mvx.IoCProvider.RegisterSingleton(new MvxBindingNameRegistry());
        }
    }
}

namespace MvvmCross.Converters
{
    // Converters by name: a class FooValueConverter or FooConverter is found as "Foo".
    public class MvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters)
            {
                _converters[name] = converter;
            }
        }

        // Every public converter class with a parameterless constructor, and public static converter fields and properties.
        public void AddOrOverwriteFrom(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsPublic || t.IsNestedPublic))
            {
                if (typeof(IMvxValueConverter).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    try
                    {
                        AddOrOverwrite(ShortName(type.Name), (IMvxValueConverter)Activator.CreateInstance(type));
                    }
                    catch (TargetInvocationException e)
                    {
                        MvxLog.Error("Value converter " + type.Name + " could not be built: " + e.InnerException?.Message);
                    }
                }

                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => typeof(IMvxValueConverter).IsAssignableFrom(f.FieldType)))
                {
                    if (field.GetValue(null) is IMvxValueConverter converter)
                    {
                        AddOrOverwrite(ShortName(field.Name), converter);
                    }
                }

                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => typeof(IMvxValueConverter).IsAssignableFrom(p.PropertyType)))
                {
                    if (property.GetValue(null) is IMvxValueConverter converter)
                    {
                        AddOrOverwrite(ShortName(property.Name), converter);
                    }
                }
            }
        }

        internal IMvxValueConverter Find(string name)
        {
            lock (_converters)
            {
                return _converters.TryGetValue(name, out var converter) ? converter : null;
            }
        }

        private static string ShortName(string name)
        {
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                {
                    return name.Substring(0, name.Length - suffix.Length);
                }
            }

            return name;
        }
    }
}

namespace MvvmCross.Binding.Binders
{
    // Reads "Target Path[, Converter=Name][, ConverterParameter=Value][, CommandParameter=Value][, FallbackValue=Value][, Mode=TwoWay]; ..."
    internal static class MvxBindingDescriptionParser
    {
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var part in Split(text ?? string.Empty, ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                try
                {
                    var description = ParseOne(part);
                    if (description != null)
                    {
                        result.Add(description);
                    }
                }
                catch (FormatException e)
                {
                    MvxLog.Error("Binding text '" + part + "': " + e.Message);
                }
            }

            return result;
        }

        private static MvxBindingDescription ParseOne(string text)
        {
            var clauses = Split(text, ',');
            var head = clauses[0].Trim();
            var space = head.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            var description = new MvxBindingDescription
            {
                TargetName = space < 0 ? head : head.Substring(0, space),
                SourcePath = space < 0 ? string.Empty : head.Substring(space + 1).Trim()
            };
            string converterName = null;
            foreach (var clause in clauses.Skip(1))
            {
                var equals = clause.IndexOf('=');
                if (equals < 0)
                {
                    throw new FormatException("expected Key=Value in '" + clause.Trim() + "'");
                }

                var key = clause.Substring(0, equals).Trim();
                var value = clause.Substring(equals + 1).Trim();
                switch (key)
                {
                    case "Path":
                        description.SourcePath = Unquote(value);
                        break;
                    case "Converter":
                        converterName = Unquote(value);
                        break;
                    case "CommandParameter":
                        // MvvmCross's shorthand for the CommandParameter converter: the command runs with this value.
                        description.Converter = new MvxCommandParameterValueConverter();
                        description.ConverterParameter = ParseValue(value);
                        break;
                    case "ConverterParameter":
                        description.ConverterParameter = ParseValue(value);
                        break;
                    case "FallbackValue":
                        description.FallbackValue = ParseValue(value);
                        break;
                    case "Mode":
                        description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), Unquote(value), true);
                        break;
                    default:
                        throw new FormatException("unknown key " + key);
                }
            }

            if (converterName != null)
            {
                var converter = Mvx.IoCProvider.TryResolve(out MvxValueConverterRegistry registry) ? registry?.Find(converterName) : null;
                if (converter == null)
                {
                    throw new FormatException("no value converter named " + converterName);
                }

                description.Converter = converter;
            }

            return description;
        }

        // Splits on the separator outside quotes and brackets.
        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            var depth = 0;
            foreach (var c in text)
            {
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[' || c == '(')
                {
                    depth++;
                }
                else if (c == ']' || c == ')')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }

                current.Append(c);
            }

            parts.Add(current.ToString());
            return parts;
        }

        private static string Unquote(string value)
        {
            return value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0]
                ? value.Substring(1, value.Length - 2)
                : value;
        }

        // Quoted text is a string; otherwise null, true/false, a whole or decimal number, or the bare text.
        private static object ParseValue(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"'))
            {
                return Unquote(value);
            }

            if (value == "null")
            {
                return null;
            }

            if (bool.TryParse(value, out var flag))
            {
                return flag;
            }

            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole))
            {
                return whole;
            }

            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }

            return value;
        }
    }
}
