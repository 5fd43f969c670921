/*
 * Serializable character record that holds only a name, empty by default.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Character {
    public string name;

    public Character() {
        name = string.Empty;
    }
}
