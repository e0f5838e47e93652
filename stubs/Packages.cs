// Stand-ins for the Unity packages that the scripts use: TextMeshPro (TMPro), Cinemachine and the A*
// pathfinding package (Pathfinding). Only the members the scripts call. Text is kept, not drawn;
// cameras only choose the active one; AIPath chases in a straight line with no graph or obstacles.
using UnityEngine;

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static readonly int ID_FaceDilate = 1;
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        Material material;

        // Each text gets its own material instance on first use.
        public Material fontMaterial => material ??= new Material();
        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace Cinemachine
{
    public interface ICinemachineCamera { }

    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : Behaviour, ICinemachineCamera
    {
        public LensSettings m_Lens;
        public Transform m_Follow;
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : Behaviour
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineImpulseSource : Behaviour { }

    public class CinemachineBrain : Behaviour
    {
        // The most recently made live camera wins, as the newest has the highest priority here.
        public ICinemachineCamera ActiveVirtualCamera =>
            Host.Live<CinemachineVirtualCamera>().FindLast(c => c.enabled);
    }
}

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float endReachedDistance = 0.2f;
        internal Vector3? destination;
        public Vector3 desiredVelocity { get; private set; }
        public bool reachedEndOfPath { get; private set; }

        void Update()
        {
            if (destination is null) return;
            Vector2 toTarget = (Vector2)destination.Value - (Vector2)transform.position;
            float distance = toTarget.magnitude;
            reachedEndOfPath = distance <= endReachedDistance;
            desiredVelocity = reachedEndOfPath ? new Vector3(0, 0) : (Vector3)(toTarget * (maxSpeed / distance));
            transform.position += desiredVelocity * Time.deltaTime;
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target != null) GetComponent<AIPath>().destination = target.position;
        }
    }
}
