/*
 * Serializable string-keyed collection of audio clips, built on EditableDictionary.
 */
using UnityEngine;


[System.Serializable]
public class AudioDictionary : EditableDictionary<string, AudioClip>
{
}
