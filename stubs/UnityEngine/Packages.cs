// A stand-in for the Unity packages the scripts use (Input System, uGUI, HDRP volumes, VFX Graph),
// written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            public bool started;
            public bool canceled;
        }

        public readonly string name;
        public bool enabled { get; private set; }
        object value;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> canceled;

        public InputAction(string name) { this.name = name; }

        public void Enable() { enabled = true; }
        /// <summary>
        /// A stored value of another type gives default here, whereas the Input System's ReadValue
        /// throws on a type mismatch.
        /// </summary>
        public T ReadValue<T>() where T : struct { return value is T v ? v : default; }

        /// <summary>What the device does: sets the value; a press starts the action, a release cancels it.</summary>
        public void SetValue(object newValue) { value = newValue; }

        /// <summary>
        /// Raises only started; a real button press in the Input System also raises performed,
        /// which this stub never does.
        /// </summary>
        public void Press()
        {
            if (enabled) {
                started?.Invoke(new CallbackContext { started = true });
            }
        }

        public void Release()
        {
            if (enabled) {
                canceled?.Invoke(new CallbackContext { canceled = true });
            }
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) { return new InputActionReference { action = action }; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector4(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector4(string name) { return vectors.GetValueOrDefault(name); }
    }
}

namespace UnityEngine.Rendering
{
    public class FloatParameter
    {
        public float value;
        public bool overrideState;
        public FloatParameter(float value, bool overrideState = false) { this.value = value; this.overrideState = overrideState; }
        public void SetValue(FloatParameter parameter) { value = parameter.value; }
    }

    public class MinFloatParameter : FloatParameter
    {
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(Mathf.Max(value, min), overrideState) { }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class VolumeProfile : ScriptableObject
    {
        readonly List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// A second component of the same type is added here without complaint, while Unity's
        /// VolumeProfile.Add throws when that type is already present.
        /// </summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class FilmGrain : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
    }

    public class LensDistortion : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
        public FloatParameter scale = new FloatParameter(1f);
    }

    public class Vignette : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter(0f);
    }
}
