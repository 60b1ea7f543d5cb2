// Stand-in for Unity: Camera, Animator, MeshRenderer, Material, Sprite and ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A perspective camera on a 1920×1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = position.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f), width = height * 1920f / 1080f;
            return transform.position + transform.rotation * new Vector3((position.x / 960f - 1f) * width, (position.y / 540f - 1f) * height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = local.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f), width = height * 1920f / 1080f;
            return new Vector3((local.x / width + 1f) * 960f, (local.y / height + 1f) * 540f, local.z);
        }
    }

    /// <summary>A trigger plays the state of its name for stateLength seconds, sending the events set for it, then
    /// the state is "Default" again. One layer serves them all.</summary>
    public class Animator : Behaviour
    {
        public float stateLength = 0.5f;
        public List<AnimationEvent> events = new();
        string state = "Default";
        float stateTime;

        public void SetTrigger(string name)
        {
            state = name;
            stateTime = 0f;
        }

        /// <summary>
        /// Does nothing here; Unity stores the parameter for the controller's transitions and blend
        /// trees.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state);

        void Update()
        {
            if (state == "Default") return;
            float before = stateTime;
            stateTime += Time.deltaTime;
            foreach (AnimationEvent e in events)
                if (e.state == state && before <= e.time && e.time < stateTime)
                    Host.SendMessage(gameObject, e.functionName);
            if (stateTime >= stateLength) state = "Default";
        }
    }

    [Serializable]
    public class AnimationEvent
    {
        public string state;
        public string functionName;
        public float time;
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string name) => this.name == name;
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class MeshRenderer : Behaviour
    {
        /// <summary>
        /// A plain field here; Unity's material getter hands back a copy of the shared material,
        /// made for this renderer on first use.
        /// </summary>
        public Material material;
    }

    /// <summary>Plays from its start; with destroyOnStop (Unity's stop action Destroy) its object goes after duration.</summary>
    public class ParticleSystem : Behaviour
    {
        public float duration = 5f;
        public bool destroyOnStop;
        [SerializeField] float radius = 1f;
        [SerializeField] float rate = 10f;
        float age;

        public ShapeModule shape => new(this);
        public EmissionModule emission => new(this);

        /// <summary>
        /// Only counts age toward destroyOnStop and emits no particles, while Unity's system spawns
        /// them at its emission rate.
        /// </summary>
        void Update()
        {
            age += Time.deltaTime;
            if (destroyOnStop && age >= duration) Destroy(gameObject);
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius { get => system.radius; set => system.radius = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }
}
