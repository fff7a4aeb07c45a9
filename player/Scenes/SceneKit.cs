using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

namespace Player.Scenes
{
    /// <summary>
    /// What every scene builder does: a SceneContext with the scene's installers, the scene's objects (one root
    /// GameObject per component named), then placeholders for the references no object holds, then the context
    /// runs (install + inject) before any Awake/OnEnable of the scene (the SceneManager defers those until its
    /// builder returns).
    /// </summary>
    public sealed class SceneKit
    {
        public SceneContext Context { get; } = SceneContext.Create();

        public SceneKit Install<T>() where T : MonoInstaller
        {
            Context.AddInstaller<T>();
            return this;
        }

        public SceneKit Install(ScriptableObjectInstaller installer)
        {
            Context.ScriptableObjectInstallers.Add(installer);
            return this;
        }

        /// <summary>A new root GameObject with a T on it.</summary>
        public T Add<T>(string name = null) where T : Component
        {
            GameObject go = new GameObject(name ?? typeof(T).Name);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>Adds each component type to its own root GameObject.</summary>
        public SceneKit Add(params System.Type[] types)
        {
            foreach (System.Type type in types)
            {
                new GameObject(type.Name).AddComponent(type);
            }
            return this;
        }

        /// <summary>The EventSystem, the main camera (tagged MainCamera, with HDRP data) and the post-process volume.</summary>
        public Camera AddBasics()
        {
            Camera camera = AddCamera();
            Volume volume = Add<Volume>("Post Process Volume");
            volume.gameObject.tag = "Main Volume";
            volume.sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
            foreach (System.Type component in VolumeComponents)
            {
                volume.sharedProfile.Add(component, true);
            }
            return camera;
        }

        /// <summary>The EventSystem and the main camera (tagged MainCamera, with HDRP data and the Cinemachine brain).</summary>
        public static Camera AddCamera()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<HDAdditionalCameraData>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<Cinemachine.CinemachineBrain>();
            return camera.AddComponent<Camera>();
        }

        /// <summary>The HDRP volume overrides the game reads from the profile.</summary>
        public static readonly System.Type[] VolumeComponents =
        {
            typeof(Bloom), typeof(ColorAdjustments), typeof(Fog), typeof(VolumetricClouds), typeof(AmbientOcclusion),
            typeof(GlobalIllumination), typeof(DepthOfField), typeof(MotionBlur), typeof(HDShadowSettings), typeof(Exposure)
        };

        /// <summary>
        /// Fills the placeholders of every object of the scene built so far; the context installs and injects in its
        /// Awake, which comes first of the scene's (as in Unity, so what its bindings create is awake before the rest).
        /// </summary>
        public void Run()
        {
            List<GameObject> roots = new List<GameObject>(Context.gameObject.scene.GetRootGameObjects());
            Placeholders.FillHierarchy(roots);
            Context.AutoRun = true;
        }
    }
}
