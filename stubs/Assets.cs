// Plain stand-ins and small replacements for the outside assets the game uses, written from the
// game's calls, with only the members it calls: SWS (path walker), EVP (vehicle camera), Unity's
// Standard Assets third-person characters and bl_MiniMap.
using UnityEngine;

namespace SWS
{
    /// <summary>Plain stand-in: the path walker of the asset; no paths are here, only enabled is used.</summary>
    public class splineMove : MonoBehaviour { }
}

namespace EVP
{
    /// <summary>Keeps the camera smoothFollowSettings.distance behind and .height above the target.</summary>
    public class VehicleCameraController : MonoBehaviour
    {
        public class SmoothFollowSettings
        {
            public float distance = 5;
            public float height = 2;
        }

        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
        public Transform target;

        public void setting(Transform followed) => target = followed;

        void LateUpdate()
        {
            if (target != null)
                transform.position = target.position + new Vector3(0, smoothFollowSettings.height, -smoothFollowSettings.distance);
        }
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public float m_MovingTurnSpeed = 360;
        public float m_StationaryTurnSpeed = 180;

        public void setMoment(float moving, float stationary)
        {
            m_MovingTurnSpeed = moving;
            m_StationaryTurnSpeed = stationary;
        }
    }

    /// <summary>Plain stand-in: holds the target the character walks to; no navigation mesh is here.</summary>
    public class AICharacterControl : MonoBehaviour
    {
        public Transform target;
        public void SetTarget(Transform walkTo) => target = walkTo;
    }
}

/// <summary>Plain stand-in: holds what the minimap follows; nothing is drawn.</summary>
public class bl_MiniMap : MonoBehaviour
{
    public GameObject Target;
    public void SetTarget(GameObject followed) => Target = followed;
}

/// <summary>Plain stand-in: a minimap marker; only enabled is used.</summary>
public class bl_MiniMapItem : MonoBehaviour { }
