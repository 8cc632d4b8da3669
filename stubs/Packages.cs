// Stand-ins for TextMesh Pro, Cinemachine and Firebase: only the members the game calls.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineFramingTransposer
    {
        public float m_YDamping;
        public float m_ScreenX = 0.5f;
        public float m_ScreenY = 0.5f;
    }

    /// <summary>Holds its lens and its framing transposer; it moves no real camera.</summary>
    public class CinemachineVirtualCamera : Behaviour
    {
        public LensSettings m_Lens;

        private readonly CinemachineFramingTransposer _body = new CinemachineFramingTransposer();

        public T GetCinemachineComponent<T>() where T : class
        {
            return _body as T;
        }
    }
}

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    /// <summary>Prints each event instead of sending it.</summary>
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string ParameterStartDate = "start_date";

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Console.WriteLine($"analytics: {name} {parameterName}={parameterValue}");
        }
    }
}
