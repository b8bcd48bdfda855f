// Stand-in for Animator and ParticleSystem: hold the triggers and module values set on them, animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public string lastTrigger;

        /// <summary>
        /// In this stub a trigger stays set until ResetTrigger, where Unity's state machine clears
        /// it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); lastTrigger = name; }
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient startColor = Color.white;
        Vector3 shapeScale = Vector3.one;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }
    }
}
