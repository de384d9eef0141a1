using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// The tweak panel of a development build: a button per registered action, under an object per
    /// category, that runs the action when clicked. An action registered later gets its button on
    /// the next frame.
    /// </summary>
    public class TweakPanelView : MonoBehaviour
    {
        private ServiceReference<ITweakPanelService> tweakPanelService;

        private readonly HashSet<string> shown = new HashSet<string>();

        /// <summary>
        /// The scene's objects whose class is marked [TweakableClass] offer their actions too.
        /// </summary>
        private void Start()
        {
            foreach (MonoBehaviour tweakable in FindObjectsOfType<MonoBehaviour>(true))
            {
                if (tweakable.GetType().IsDefined(typeof(TweakableClassAttribute), true))
                {
                    tweakPanelService.Reference.RegisterTweakableObject(tweakable);
                }
            }
        }

        private void Update()
        {
            TweakPanelService service = tweakPanelService.Reference as TweakPanelService;
            if (service == null)
            {
                return;
            }
            foreach (string name in new List<string>(service.Actions.Keys))
            {
                if (shown.Add(name))
                {
                    AddButton(service, name);
                }
            }
        }

        /// <summary>
        /// The button of the action "category/method" is the object category/method.
        /// </summary>
        private void AddButton(TweakPanelService service, string name)
        {
            string[] parts = name.Split('/');
            Transform category = transform.Find(parts[0]);
            if (category == null)
            {
                category = new GameObject(parts[0]).transform;
                category.SetParent(transform, false);
            }
            var button = new GameObject(parts[1]);
            button.transform.SetParent(category, false);
            button.AddComponent<Text>().text = name;
            // Runs the action registered under the name at the time of the click.
            button.AddComponent<Button>().onClick.AddListener(() => service.Actions[name]());
        }
    }
}
