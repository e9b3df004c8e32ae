// Stand-in for the standard assets' on-screen joystick and input manager. A touch asks for a
// reload, a drag sets the Horizontal and Vertical axes to the offset over the joystick's range
// (-1..1), and the release asks to fire and centres the axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour
    {
        public int MovementRange = 100;
        public bool fire;
        public bool reload;

        public void OnPointerDown()
        {
            reload = true;
        }

        public void OnDrag(Vector2 offset)
        {
            CrossPlatformInputManager.SetAxis("Horizontal", Mathf.Clamp(offset.x / MovementRange, -1, 1));
            CrossPlatformInputManager.SetAxis("Vertical", Mathf.Clamp(offset.y / MovementRange, -1, 1));
        }

        public void OnPointerUp()
        {
            fire = true;
            OnDrag(Vector2.zero);
        }
    }

    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }
    }
}
