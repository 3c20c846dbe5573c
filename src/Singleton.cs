using System;
using UnityEngine;

/// <summary>
/// Gives the one live T, kept across scene loads. A missing one is made from the prefab that T's
/// [Prefab] names in Resources (the class's name when it names none), else on a new GameObject.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            if (_instance == null)
            {
                PrefabAttribute prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                GameObject instanceGO;

                if (prefab != null)
                {
                    string name = prefab.Name == string.Empty ? typeof(T).Name : prefab.Name;
                    instanceGO = Instantiate(Resources.Load<GameObject>(name));
                }
                else
                {
                    instanceGO = new GameObject(typeof(T).Name);
                    instanceGO.AddComponent<T>();
                }

                _instance = instanceGO.GetComponent<T>();
                DontDestroyOnLoad(instanceGO);
            }

            return _instance;
        }
    }
}
