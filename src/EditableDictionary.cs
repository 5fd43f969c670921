/*
 * Keeps a Dictionary's entries across Unity serialization by copying them into two parallel
 * serialized lists before saving and rebuilding the dictionary from those lists after loading.
 * Both steps run only while the serialized ready flag is true.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class EditableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver where TValue : new() {

    [SerializeField]
    bool ready = false;
    [SerializeField]
    List<TKey> keys = new List<TKey>();
    [SerializeField]
    List<TValue> values = new List<TValue>();

    public EditableDictionary()
        : base(20) {
    }

    #region ISerializationCallbackReceiver implementation

    static object thisLock = new object();

    public void OnBeforeSerialize() {
        if (ready) {
            lock (thisLock) {
                keys.Clear();
                values.Clear();
                keys = new List<TKey>(this.Keys);
                values = new List<TValue>(this.Values);
            }
        }
    }

    public void OnAfterDeserialize() {
        if (ready) {
            lock (thisLock) {
                this.Clear();

                // Pairs keys[i] with values[i]: a duplicate key makes Add throw, and a values list
                // shorter than keys throws on the index.
                for (int i = 0; i < keys.Count; i++)
                    this.Add(keys[i], values[i]);
            }
        }
    }

    #endregion

}
