// Stand-in for MvvmCross binding (source paths and the source-to-target binding): internal machinery behind the public binding API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    internal class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object FallbackValue { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    internal sealed class MvxIndexStep
    {
        public MvxIndexStep(object key)
        {
            Key = key;
        }

        public object Key { get; }
    }

    // A parsed source path: "", "A.B.C", "Items[2]", "TextSource[Key]" or "TextSource['Key']".
    internal static class MvxSourcePath
    {
        public static List<object> Parse(string path)
        {
            var steps = new List<object>();
            var text = (path ?? string.Empty).Trim();
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (c == '.' || char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '[')
                {
                    var end = text.IndexOf(']', i);
                    if (end < 0)
                    {
                        throw new FormatException("Unclosed '[' in binding path: " + path);
                    }

                    steps.Add(new MvxIndexStep(ParseKey(text.Substring(i + 1, end - i - 1).Trim())));
                    i = end + 1;
                }
                else
                {
                    var start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                    {
                        i++;
                    }

                    if (i == start)
                    {
                        throw new FormatException("Unexpected '" + c + "' in binding path: " + path);
                    }

                    steps.Add(text.Substring(start, i - start));
                }
            }

            return steps;
        }

        private static object ParseKey(string key)
        {
            if (key.Length >= 2 && (key[0] == '\'' || key[0] == '"') && key[key.Length - 1] == key[0])
            {
                return key.Substring(1, key.Length - 2);
            }

            return int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) ? (object)index : key;
        }

        public static string Quote(object key)
        {
            return key is int ? key.ToString() : "'" + key + "'";
        }
    }

    internal static class MvxValues
    {
        // Brings a value to the type a target or source property holds (strings, numbers, enums, booleans).
        public static object MakeSafe(Type type, object value)
        {
            if (type == null || type == typeof(object) || value == MvxUnset.Value)
            {
                return value;
            }

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                return type.IsValueType && underlying == type ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            try
            {
                if (underlying == typeof(string))
                {
                    return value.ToString();
                }

                if (underlying == typeof(bool))
                {
                    if (value is string s)
                    {
                        return bool.TryParse(s, out var b) ? b : !string.IsNullOrEmpty(s);
                    }

                    return value is IConvertible ? System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0 : (object)true;
                }

                if (underlying.IsEnum)
                {
                    return value is string name ? Enum.Parse(underlying, name, true) : Enum.ToObject(underlying, value);
                }

                if (value is IConvertible)
                {
                    return System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                MvxLog.Error("Cannot convert '" + value + "' to " + type.Name);
                return MakeSafe(type, null);
            }

            return value;
        }
    }

    // Follows a path from a root object, listening to INotifyPropertyChanged (and collection changes
    // under indexers) on every object along it; raises Changed when any of them changes.
    internal sealed class MvxSourceBinding : IDisposable
    {
        private readonly object _root;
        private readonly List<object> _steps;
        private readonly List<Action> _unsubscribers = new List<Action>();
        private readonly object _lock = new object();
        private bool _disposed;

        public MvxSourceBinding(object root, List<object> steps)
        {
            _root = root;
            _steps = steps;
            Listen();
        }

        public event Action Changed;

        public bool TryGetValue(out object value)
        {
            value = _root;
            foreach (var step in _steps)
            {
                if (value == null || !TryStep(value, step, out value, true))
                {
                    value = null;
                    return false;
                }
            }

            return true;
        }

        public Type SourceType
        {
            get
            {
                if (_steps.Count == 0 || !TryGetParent(out var parent) || parent == null)
                {
                    return null;
                }

                return _steps[_steps.Count - 1] is string name
                    ? MvxReflection.FindProperty(parent.GetType(), name)?.PropertyType
                    : FindIndexer(parent.GetType(), ((MvxIndexStep)_steps[_steps.Count - 1]).Key)?.PropertyType;
            }
        }

        public void SetValue(object value)
        {
            if (_steps.Count == 0 || !TryGetParent(out var parent) || parent == null)
            {
                return;
            }

            var last = _steps[_steps.Count - 1];
            if (last is string name)
            {
                var property = MvxReflection.FindProperty(parent.GetType(), name);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(parent, MvxValues.MakeSafe(property.PropertyType, value));
                }

                return;
            }

            var key = ((MvxIndexStep)last).Key;
            if (parent is IList list && key is int index)
            {
                list[index] = value;
                return;
            }

            var indexer = FindIndexer(parent.GetType(), key);
            if (indexer != null && indexer.CanWrite)
            {
                var parameterType = indexer.GetIndexParameters()[0].ParameterType;
                indexer.SetValue(parent, MvxValues.MakeSafe(indexer.PropertyType, value), new[] { MvxValues.MakeSafe(parameterType, key) });
            }
        }

        private bool TryGetParent(out object parent)
        {
            parent = _root;
            for (var i = 0; i < _steps.Count - 1; i++)
            {
                if (parent == null || !TryStep(parent, _steps[i], out parent))
                {
                    return false;
                }
            }

            return true;
        }

        private void Listen()
        {
            lock (_lock)
            {
                foreach (var unsubscribe in _unsubscribers)
                {
                    unsubscribe();
                }

                _unsubscribers.Clear();
                if (_disposed)
                {
                    return;
                }

                var current = _root;
                foreach (var step in _steps)
                {
                    if (current == null)
                    {
                        break;
                    }

                    Subscribe(current, step);
                    if (!TryStep(current, step, out current))
                    {
                        break;
                    }
                }
            }
        }

        private void Subscribe(object holder, object step)
        {
            var name = step as string;
            if (holder is INotifyPropertyChanged notifier)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    var changed = e.PropertyName;
                    if (string.IsNullOrEmpty(changed) || changed == name || (name == null && (changed == "Item[]" || changed == "Item")))
                    {
                        OnChanged();
                    }
                };
                notifier.PropertyChanged += handler;
                _unsubscribers.Add(() => notifier.PropertyChanged -= handler);
            }

            if (name == null && holder is INotifyCollectionChanged collection)
            {
                NotifyCollectionChangedEventHandler handler = (s, e) => OnChanged();
                collection.CollectionChanged += handler;
                _unsubscribers.Add(() => collection.CollectionChanged -= handler);
            }
        }

        private void OnChanged()
        {
            if (_disposed)
            {
                return;
            }

            Listen();
            Changed?.Invoke();
        }

        private static bool TryStep(object current, object step, out object value, bool report = false)
        {
            value = null;
            try
            {
                if (step is string name)
                {
                    var property = MvxReflection.FindProperty(current.GetType(), name);
                    if (property == null)
                    {
                        if (report)
                        {
                            MvxLog.Error("Binding: no property " + name + " on " + current.GetType().Name);
                        }

                        return false;
                    }

                    value = property.GetValue(current);
                    return true;
                }

                var key = ((MvxIndexStep)step).Key;
                if (current is Array array && key is int arrayIndex)
                {
                    if (arrayIndex < 0 || arrayIndex >= array.Length)
                    {
                        return false;
                    }

                    value = array.GetValue(arrayIndex);
                    return true;
                }

                if (current is IList list && key is int listIndex && FindIndexer(current.GetType(), key) == null)
                {
                    if (listIndex < 0 || listIndex >= list.Count)
                    {
                        return false;
                    }

                    value = list[listIndex];
                    return true;
                }

                var indexer = FindIndexer(current.GetType(), key);
                if (indexer == null)
                {
                    if (report)
                    {
                        MvxLog.Error("Binding: no indexer for [" + key + "] on " + current.GetType().Name);
                    }

                    return false;
                }

                var parameterType = indexer.GetIndexParameters()[0].ParameterType;
                value = indexer.GetValue(current, new[] { MvxValues.MakeSafe(parameterType, key) });
                return true;
            }
            catch (TargetInvocationException e) when (e.InnerException is ArgumentOutOfRangeException || e.InnerException is KeyNotFoundException)
            {
                return false;
            }
        }

        // The one-argument indexer that takes the key as it is, else one the key converts to.
        private static PropertyInfo FindIndexer(Type type, object key)
        {
            var indexers = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 1)
                .ToList();
            return indexers.FirstOrDefault(p => p.GetIndexParameters()[0].ParameterType.IsInstanceOfType(key))
                ?? indexers.FirstOrDefault(p => p.GetIndexParameters()[0].ParameterType == typeof(string))
                ?? indexers.FirstOrDefault(p => Converts(key, p.GetIndexParameters()[0].ParameterType));
        }

        private static bool Converts(object key, Type type)
        {
            try
            {
                var underlying = Nullable.GetUnderlyingType(type) ?? type;
                return underlying.IsEnum ? Enum.TryParse(underlying, key.ToString(), true, out _) : System.Convert.ChangeType(key, underlying, CultureInfo.InvariantCulture) != null;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
            }

            Listen();
        }
    }

    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    // One target property bound to one source path on the data context.
    internal sealed class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly IMvxTargetBinding _target;
        private readonly MvxBindingDescription _description;
        private readonly List<object> _path;
        private readonly MvxBindingMode _mode;
        private MvxSourceBinding _source;
        private object _dataContext;

        public MvxFullBinding(IMvxTargetBinding target, MvxBindingDescription description)
        {
            _target = target;
            _description = description;
            _path = MvxSourcePath.Parse(description.SourcePath);
            _mode = description.Mode != MvxBindingMode.Default ? description.Mode
                : target.DefaultMode != MvxBindingMode.Default ? target.DefaultMode : MvxBindingMode.OneWay;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _target.SubscribeToEvents();
                _target.ValueChanged += OnTargetValueChanged;
            }
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                _source?.Dispose();
                _source = null;
                if (value == null)
                {
                    return;
                }

                _source = new MvxSourceBinding(value, _path);
                if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay)
                {
                    _source.Changed += UpdateTarget;
                }

                if (_mode != MvxBindingMode.OneWayToSource)
                {
                    UpdateTarget();
                }
            }
        }

        private void UpdateTarget()
        {
            var source = _source;
            if (source == null)
            {
                return;
            }

            var value = source.TryGetValue(out var current) ? current : MvxUnset.Value;
            var culture = CultureInfo.CurrentUICulture;
            if (value != MvxUnset.Value && _description.Converter != null)
            {
                value = _description.Converter.Convert(value, _target.TargetType, _description.ConverterParameter, culture);
            }

            if (value == MvxUnset.Value)
            {
                value = _description.FallbackValue;
            }

            value = MvxValues.MakeSafe(_target.TargetType, value);
            MvxMainThread.Run(() =>
            {
                if (_source == source)
                {
                    _target.SetValue(value);
                }
            });
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            var source = _source;
            if (source == null)
            {
                return;
            }

            try
            {
                var value = e.Value;
                if (_description.Converter != null)
                {
                    value = _description.Converter.ConvertBack(value, source.SourceType ?? typeof(object), _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }

                if (value != MvxUnset.Value)
                {
                    source.SetValue(value);
                }
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                MvxLog.Error("Binding: updating " + _description.SourcePath + " from " + _description.TargetName + " failed: " + ex.Message);
            }
        }

        public void Dispose()
        {
            _source?.Dispose();
            _source = null;
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }
    }
}
