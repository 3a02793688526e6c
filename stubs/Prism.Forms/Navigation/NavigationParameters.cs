// Stand-in for Prism's INavigationParameters / NavigationParameters (Prism.Navigation): the
// key/value bag handed from page to page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>The value stored under <paramref name="key"/>, or null.</summary>
        object this[string key] { get; }

        /// <summary>The value stored under <paramref name="key"/> as a <typeparamref name="T"/>, or default(T) when missing or not convertible.</summary>
        T GetValue<T>(string key);
    }

    /// <summary>
    /// Unlike Prism's class, this one has no query-string constructor and no Count, Keys,
    /// TryGetValue or GetValues.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Exists(e => e.Key == key);

        public object this[string key] => _entries.Find(e => e.Key == key).Value;

        public T GetValue<T>(string key)
        {
            var value = this[key];
            if (value is T typed)
                return typed;
            if (value == null)
                return default;

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum)
                    return (T)(value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value));
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
            }
            return default;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
