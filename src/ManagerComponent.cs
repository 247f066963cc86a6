/*
 * Generic singleton base for a component type T: Instance creates a game object named after T with
 * a T attached on first access, and the static is cleared on destroy or application quit.
 */
using UnityEngine;

/// <summary>
/// Manager instance
/// Extended by classes that want to be singletons.
/// </summary>
public class ManagerComponent<T> : MonoBehaviour where T : ManagerComponent<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            if (m_instance == null)
            {
                CPDebug.LogWarning(typeof(T) + " Instance Not Found");
            }

            return m_instance;
        }
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    public void OnApplicationQuit()
    {
        m_instance = null;
    }
}
