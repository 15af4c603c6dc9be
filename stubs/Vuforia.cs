// Stand-in for the AR library Vuforia, a device library that cannot be had here: plain, for the
// members the scripts call. Vuforia "starts" on the first frame after a scene loads; the host
// presses and releases the virtual button.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; } = new VuforiaARController();

        readonly List<Action> startedCallbacks = new List<Action>();
        int startedInLoad = -1, registeredInLoad = -1;

        VuforiaARController()
        {
            Engine.FrameEnded += OnFrame;
        }

        void OnFrame()
        {
            if (startedInLoad == Engine.SceneLoads) return;
            startedInLoad = Engine.SceneLoads;
            if (registeredInLoad != Engine.SceneLoads) startedCallbacks.Clear();
            foreach (Action callback in startedCallbacks.ToArray()) callback();
            startedCallbacks.Clear();
        }

        /// <summary>Runs the callback once Vuforia has started, at once if it has.</summary>
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (startedInLoad == Engine.SceneLoads)
            {
                callback();
                return;
            }
            if (registeredInLoad != Engine.SceneLoads) startedCallbacks.Clear();
            registeredInLoad = Engine.SceneLoads;
            startedCallbacks.Add(callback);
        }
    }

    public class VuforiaRenderer
    {
        public enum FpsHint { NONE }

        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();

        /// <summary>The device's recommended frame rate.</summary>
        const int RecommendedFps = 30;

        public int GetRecommendedFps(FpsHint flags) => RecommendedFps;
    }

    public interface IVirtualButtonEventHandler
    {
        void OnButtonPressed(VirtualButtonBehaviour vb);
        void OnButtonReleased(VirtualButtonBehaviour vb);
    }

    public class VirtualButtonBehaviour : MonoBehaviour
    {
        readonly List<IVirtualButtonEventHandler> handlers = new List<IVirtualButtonEventHandler>();

        public void RegisterEventHandler(IVirtualButtonEventHandler eventHandler) => handlers.Add(eventHandler);

        /// <summary>The host: the button is covered.</summary>
        public void Press() => handlers.ForEach(h => h.OnButtonPressed(this));

        /// <summary>The host: the button is uncovered.</summary>
        public void Release() => handlers.ForEach(h => h.OnButtonReleased(this));
    }
}
