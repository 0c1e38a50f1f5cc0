/*
 * A dictionary Unity can serialize. Live data sits in a non-serialized Dictionary. Unity's
 * callbacks copy it into parallel key and value arrays before saving, rebuild it from them after
 * loading, and then release the arrays. The inner dictionary is created lazily. Reads on an
 * instance without one return false, zero, null or an empty enumerator, while writes and
 * collection views create it first. The non-generic IDictionary members cast their arguments to
 * TKey and TValue and delegate to the generic ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.spacepuppy.Collections
{
    /// <summary>
    /// A Dictionary implementation that serializes and handles nulls gracefully.
    /// </summary>
    [System.Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, IDictionary,
                                                            IEnumerable<KeyValuePair<TKey, TValue>>,
                                                            ISerializationCallbackReceiver
    {

        #region Fields

        [System.NonSerialized]
        private Dictionary<TKey, TValue> _dict;

        //we use 2 arrays instead of simply serializing Dictionary, cause this allows us to do it under iOS without .NET 3.0+ being made
        //available
        [SerializeField]
        private TKey[] _keys;
        [SerializeField]
        private TValue[] _values;

        #endregion

        #region VirtualCollection Interface

        #region ICollection<KeyValuePair<TKey,TValue>> Interface

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();

            ICollection<KeyValuePair<TKey, TValue>> vdict = _dict;
            vdict.Add(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;

            ICollection<KeyValuePair<TKey, TValue>> vdict = _dict;
            return vdict.Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if (_dict == null) return;

            ICollection<KeyValuePair<TKey, TValue>> vdict = _dict;
            vdict.CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;

            ICollection<KeyValuePair<TKey, TValue>> vdict = _dict;
            return vdict.Remove(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return false; } }

        #endregion

        #region IDictionary Interface

        ICollection IDictionary.Keys
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).Keys;
            }
        }

        ICollection IDictionary.Values
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).Values;
            }
        }

        #endregion

        #region IEnumerable Interface

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Returns an empty enumerator without creating the inner dictionary.
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();

            return (System.Collections.IEnumerator)_dict.GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();

            IEnumerable<KeyValuePair<TKey, TValue>> vdict = _dict;
            return vdict.GetEnumerator();
        }

        #endregion

        #endregion

        #region ISerializationCallbackReceiver Interface

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // If either array is missing, the existing dictionary is left untouched.
            if (_keys != null && _values != null)
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>(_keys.Length);
                else _dict.Clear();

                for (int i = 0; i < _keys.Length; i++)
                {
                    // Extra keys get default values and extra values are ignored. Keys [a,b,c]
                    // with values [1,2] give {a:1, b:2, c:default}. A repeated key keeps its last
                    // value because the indexer overwrites.
                    if (i < _values.Length)
                    {
                        _dict[_keys[i]] = _values[i];
                    }
                    else
                    {
                        _dict[_keys[i]] = default(TValue);
                    }
                }
            }

            //release these, we don't need
            _keys = null;
            _values = null;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // An empty dictionary is stored as null arrays.
            if (_dict == null || _dict.Count == 0)
            {
                _keys = null;
                _values = null;
            }
            else
            {
                var count = _dict.Count;

                _keys = new TKey[count];
                _values = new TValue[count];

                int i = 0;
                var e = _dict.GetEnumerator();
                // Filling both arrays from one enumeration keeps key i paired with value i.
                while (e.MoveNext())
                {
                    _keys[i] = e.Current.Key;
                    _values[i] = e.Current.Value;
                    i++;
                }
            }
        }

        #endregion

        #region IDictionary Interface

        System.Collections.IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            // Boxes the Dictionary enumerator struct returned by the public GetEnumerator, which
            // implements IDictionaryEnumerator.
            return (System.Collections.IDictionaryEnumerator)this.GetEnumerator();
        }

        #endregion

        #region IDictionary<TKey,TValue> Interface

        public int Count
        {
            get
            {
                return (_dict != null) ? _dict.Count : 0;
            }
        }

        public void Add(TKey key, TValue value)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            _dict.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            if (_dict == null) return false;
            return _dict.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Keys;
            }
        }

        public bool Remove(TKey key)
        {
            if (_dict == null) return false;
            return _dict.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (_dict == null)
            {
                value = default(TValue);
                return false;
            }
            return _dict.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Values;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                // Throws the same exception Dictionary throws for a missing key.
                if (_dict == null) throw new KeyNotFoundException();
                return _dict[key];
            }
            set
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                _dict[key] = value;
            }
        }

        #endregion

        #region IDictionary Methods

        public void Clear()
        {
            // Clear keeps the existing inner dictionary instance.
            if (_dict != null) _dict.Clear();
        }

        #endregion

        #region IDictionary Properties

        public bool IsFixedSize
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).IsFixedSize;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).IsReadOnly;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return ((IDictionary)_dict).SyncRoot;
            }
        }

        #endregion Properties

        #region IDictionary

        /// <summary>
        /// Returns null instead of throwing when no dictionary exists; through the IDictionary
        /// indexer, a missing key also yields null.
        /// </summary>
        public object this[object key]
        {
            get
            {
                if (_dict == null) return null;
                return ((IDictionary)_dict)[key];
            }
            set
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                ((IDictionary)_dict)[key] = value;
            }
        }

        #endregion

        #region Enumerable Methods

        /// <summary>
        /// Creates the inner dictionary if needed so the struct enumerator can be returned.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            return _dict.GetEnumerator();
        }

        #endregion Methods

        #region IDictionary Methods

        public void Add(object key, object value)
        {
            // Keys or values of the wrong type throw InvalidCastException at these casts.
            this.Add((TKey)key, (TValue)value);
        }

        public bool Contains(object key)
        {
            return this.ContainsKey((TKey)key);
        }

        public void Remove(object key)
        {
            this.Remove((TKey)key);
        }

        public void CopyTo(Array array, int index)
        {
            // Copies nothing when no dictionary exists.
            if (_dict == null) return;
            ((IDictionary)_dict).CopyTo(array, index);
        }
        #endregion

    }
}
