/*
 * Saves and loads a list of games in savedGames.gd under the persistent data path, using
 * BinaryFormatter. Save appends Game.current to the in-memory list and rewrites the whole file.
 * Load replaces the list with the file's contents when the file exists and leaves it unchanged
 * otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad {
    public static List<Game> savedGames = new List<Game>();

    public static void Save()
    {
        // Each call appends, so saving twice adds a second entry for the same game.
        savedGames.Add(Game.current);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/savedGames.gd"); //you can call it anything you want
        bf.Serialize(file, SaveLoad.savedGames);
        file.Close();
    }

    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/savedGames.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Deserialization goes through a binder that resolves only the types it lists.
            bf.Binder = new SavedGamesBinder();
            using (FileStream file = File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open))
            {
                SaveLoad.savedGames = (List<Game>)bf.Deserialize(file);
            }
        }

    }

    private sealed class SavedGamesBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes = { typeof(List<Game>), typeof(Game), typeof(Game[]), typeof(Character), typeof(Character[]) };

        /// <summary>
        /// Types are matched by full name only and the assembly name is ignored; any other type
        /// throws SerializationException and aborts the load.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowed in allowedTypes)
            {
                if (allowed.FullName == typeName)
                {
                    return allowed;
                }
            }
            throw new SerializationException("Unexpected type in saved games: " + typeName);
        }
    }
}
