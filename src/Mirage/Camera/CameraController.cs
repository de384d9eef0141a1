/*
 * Keeps one CameraObject per CameraController.Type and keeps only the object matching the active
 * type enabled. Camera objects register themselves. A switch records the new type and enables or
 * disables every registered object, and ActiveCamera looks up the camera for the current type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Camera
{
    public class CameraController
    {
        /// <summary>
        /// Registering another object of the same type replaces the earlier entry.
        /// </summary>
        private Dictionary<Type, CameraObject> camerasByType = new Dictionary<Type, CameraObject>();
        /// <summary>
        /// Starts at ParticleBackground, so before any switch a registering camera is enabled only
        /// if it has that type.
        /// </summary>
        private Type activeCamera = Type.ParticleBackground;

        public enum Type
        {
            MainMenu,
            InGame,
            Rewards,
            ParticleBackground,
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException if no camera of the active type has
        /// been registered.
        /// </summary>
        public UnityEngine.Camera ActiveCamera
        {
            get
            {
                return camerasByType[activeCamera].Camera;
            }
        }

        public void RegisterCamera(CameraObject camera)
        {
            camerasByType[camera.Type] = camera;
            camera.Enable(camera.Type == activeCamera);
        }

        public void SwitchToCamera(Type type)
        {
            activeCamera = type;

            // Iterates over a copy so entries can be removed from the dictionary inside the loop.
            var cameraObjects = camerasByType.Values.ToList();
            for (int i = cameraObjects.Count - 1; i >= 0; --i)
            {
                var cameraObject = cameraObjects[i];
                // A destroyed Unity object compares equal to null, so entries whose object was
                // destroyed take this branch.
                if (cameraObject == null)
                {
                    UnregisterCamera(cameraObject);
                }
                else
                {
                    cameraObject.Enable(cameraObject.Type == type);
                }
            }
        }

        private void UnregisterCamera(CameraObject camera)
        {
            camerasByType.Remove(camera.Type);
        }
    }
}
