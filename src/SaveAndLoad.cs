/*
 * Stores settings and progress in PlayerPrefs under the fixed key names declared here. Values of
 * any serializable type are written with BinaryFormatter, Base64-encoded and saved as strings; the
 * load methods reverse this and return an empty list or default(T) when a key is missing or empty.
 * It also gives the current time as a UTC string and maps the device language to one of the two
 * supported localization codes.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class SaveAndLoad : MonoBehaviour
{
    public static string SOCIAL_USER_ID = "SOCIAL_USER_ID";
    public static string LATEST_UPDATE_TIME = "LATEST_UPDATE_TIME";
    public static string IS_ALL_CLEARED = "IS_ALL_CLEARED";
    public static string LATEST_PLAYED_STAGE = "LATEST_PLAYED_STAGE";
    public static string RATE_POPPED_UP = "RATE_POPPED_UP";
    public static string ENDING_PLAYED = "ENDING_PLAYED";
    public static string LOGGED_IN = "LOGGED_IN";
    public static string STAGE_INFO_LIST_KEY = "STAGE_INFO_LIST_2";
    public static string STAGE_INFO_PACKAGE = "STAGE_INFO_PACKAGE_2";
    public static string LOCALIZATION = "LOCALIZATION";
    public static string LOCALIZATION_ENG = "ENG";
    public static string LOCALIZATION_KOR = "KOR";
    /// <summary>
    /// Used by both the fallback in GetLocalizationFromSystemLang and MidnightQAManager when
    /// nothing is saved.
    /// </summary>
    public static string LOCALIZATION_DEFAULT = LOCALIZATION_ENG;
    public static string ENABLE_SFX = "ENABLE_SFX";
    public static string SOUND_EFFECT_VOLUME = "SOUND_EFFECT_VOLUME";
    public static string BGM_VOLUME = "BGM_VOLUME";
    public static string FIRST_LBOARD_TO_BE_UPDATED = "FIRST_LBOARD_TO_BE_UPDATED";
    public static string BEST_LBOARD_TO_BE_UPDATED = "BEST_LBOARD_TO_BE_UPDATED";
    public static string LBOARD_UPDATE_CHECKED_1 = "LBOARD_UPDATE_CHECKED_1";
    public static string LBOARD_UPDATE_CHECKED_2 = "LBOARD_UPDATE_CHECKED_2";
    public static string FRAME_DROP_ALERT = "FRAME_DROP_ALERT";
    public static string FIRST_TIME_OPENING_MAIN_SCENE = "FIRST_TIME_OPENING_MAIN_SCENE";

    /// <summary>
    /// A missing or empty key gives a new empty list, so callers can add to the result without a
    /// null check. Otherwise the string is Base64-decoded and deserialized, and the cast fails if
    /// another type was saved under the key.
    /// </summary>
    public static List<T> LoadDeserializedList<T>(string key)
    {
        List<T> entities;

        BinaryFormatter bf = new BinaryFormatter();
        string serialized_entity = PlayerPrefs.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(serialized_entity))
        {
            entities = new List<T>();
        }
        else
        {
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(serialized_entity));
            entities = (List<T>)bf.Deserialize(ms);
        }

        return entities;
    }

    /// <summary>
    /// A missing key returns default(T): null for string, which MainMenuManager checks to seed
    /// ENABLE_SFX and to detect no saved language.
    /// </summary>
    public static T LoadDeserializedValue<T>(string key)
    {
        T t;

        BinaryFormatter bf = new BinaryFormatter();
        string serialized_entity = PlayerPrefs.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(serialized_entity))
        {
            t = default(T); ;
        }
        else
        {
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(serialized_entity));
            t = (T)bf.Deserialize(ms);
        }

        return t;
    }

    /// <summary>
    /// Values saved here must be read back with the load method for the same type, as they are
    /// stored as Base64 text of the binary form.
    /// </summary>
    public static void SaveSerialized<T>(string key, T value)
    {
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(memStream, value);

        PlayerPrefs.SetString(key, System.Convert.ToBase64String(memStream.GetBuffer()));
    }

    public static string GetCurrentTime()
    {
        // Converted to UTC, but ToString uses the current culture's format, so the text can differ
        // between devices.
        return System.DateTime.Now.ToUniversalTime().ToString();
    }

    public static string GetLocalizationFromSystemLang()
    {
        string result;

        // Only English and Korean map to their own codes; every other system language gets
        // LOCALIZATION_DEFAULT.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                result = LOCALIZATION_ENG;
                Debug.Log("SaveAndLoad - GetLocalization: English detected");
                break;
            case SystemLanguage.Korean:
                result = LOCALIZATION_KOR;
                Debug.Log("SaveAndLoad - GetLocalization: Korean detected");
                break;
            default:
                result = LOCALIZATION_DEFAULT;
                Debug.Log("SaveAndLoad - GetLocalization: Unsupported lang detected, default lang is " + LOCALIZATION_DEFAULT);
                break;
        }

        return result;
    }
}
