using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace CommonUtils.Wpf
{
    /// <summary>
    /// A dictionary that enumerates in insertion order and raises PropertyChanged and a Reset
    /// CollectionChanged when entries are added or cleared, so bound lists refresh. It also passes on the changes of values that notify, named
    /// "&lt;value type name&gt;.&lt;property&gt;", as long as they are in the dictionary.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : PropogatedPropertyBase, IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();
        private readonly List<TKey> m_keys = new List<TKey>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => m_dictionary.Count;

        public TValue this[TKey key] => m_dictionary[key];

        public bool ContainsKey(TKey key)
        {
            return m_dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Throws when the key is already present, like <see cref="Dictionary{TKey,TValue}.Add"/>.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            m_dictionary.Add(key, value);
            m_keys.Add(key);
            if (value is INotifyPropertyChanged notifyingValue)
            {
                notifyingValue.PropertyChanged += OnPropogatedPropertyChangedEvent;
            }
            OnCollectionChanged();
        }

        public void Clear()
        {
            foreach (INotifyPropertyChanged notifyingValue in m_dictionary.Values.OfType<INotifyPropertyChanged>())
            {
                notifyingValue.PropertyChanged -= OnPropogatedPropertyChangedEvent;
            }
            m_dictionary.Clear();
            m_keys.Clear();
            OnCollectionChanged();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return m_keys.Select(key => new KeyValuePair<TKey, TValue>(key, m_dictionary[key])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCollectionChanged()
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(Binding.IndexerName);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
